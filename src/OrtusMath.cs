using System;
/// <summary>
/// Class containing a collection of easing and other useful math functions
/// </summary>
public static class OrtusMath
{

	/// <summary>
  	/// Quad ease-out function.
  	/// </summary>
    public static float QuadEaseOut(this float factor) {
        // Scales factor to 0..2 so each half uses its own quadratic: 0.25 gives 0.125, 0.75 gives
        // 0.875.
        factor *= 2.0f;
        if (factor < 1) {
            return 0.5f * factor * factor;
        } else {
            factor = factor - 1.0f;
            return -0.5f * (factor * (factor - 2) - 1);
        }
    }

  	/// <summary>
  	/// Quad ease-in function.
  	/// </summary>
    public static float QuadEaseIn(float factor) {
        // Mirrors QuadEaseOut about the point (0.5, 0.5).
        return 1 - QuadEaseOut(1 - factor);
    }

    /// <summary>
    /// Cube ease in-out function
    /// </summary>
    public static float CubeEaseInOut(float factor) {
        float val = factor * factor;
        float val2 = val * factor;
        // Smoothstep: 3t² − 2t³, giving 0 at 0, 0.5 at 0.5 and 1 at 1.
        return -2.0f * val2 + 3.0f * val;
    }

	/// <summary>
	/// Back ease in function.
	/// </summary>
	public static float BackEaseIn(this float factor) {
		float val = factor * factor;
		float val2 = val * factor;
		return val * val2 - 2.5f * val * val + 2.0f * val2 + val - 0.5f * factor;
	}

	/// <summary>
	/// Back ease out function
	/// </summary>
	public static float BackEaseOut(float factor) {
		return 1 - BackEaseIn(1 - factor);
	}

	/// <summary>
	/// Back ease out function supposedly smoother than the original version
	/// </summary>
	public static float SmoothBackEaseOut(this float factor) {
		float val = factor * factor;
		float val2 = val * factor;
		return 6 * val * val2 - 11 * val * val + 2 * val2 + 4 * val;
	}

	/// <summary>
	/// Bounce ease-in funciton
	/// </summary>
	public static float BounceEaseIn(float factor) {
		// 80% of the time reaches 1, then a 2% dip and return: at 0.9 the value is 0.98, at 1 it
		// is 1.
		if (factor < 0.8f) {
			return QuadEaseIn(factor / 0.8f);
		} else if (factor < 0.9f) {
			return 1f - QuadEaseOut((factor - 0.8f) / (0.1f)) * 0.02f;
		} else {
			return 0.98f + QuadEaseIn((factor - 0.9f) / (0.1f)) * 0.02f;
		}
	}

	/// <summary>
	/// A jump and bounce
	/// </summary>
	public static float SmoothJumpBounce(float factor) {
		// Rise to 1 by 0.5, fall to 0 by 0.65, rise to 0.3 by 0.825, then settle back to 0.
		if (factor < 1f / 2) {
			return QuadEaseOut(factor / (1f / 2f));
		} else if (factor < 13f / 20) {
			return QuadEaseIn(1f - (factor - 1f/2) / (3f / 20)) ;
		} else if (factor < 33f/40) {
			return 0.3f * QuadEaseOut((factor - 13f / 20) / (7f / 40));
		} else {
			return 0.3f * CubeEaseInOut(1f - (factor - 33f / 40) / (7f / 40));
		}
	}

	/// <summary>
	/// Jumps and bounces repeatedly
	/// </summary>
	public static float JumpBounce(float factor) {
		// Each bounce peaks lower: 1, then 0.5, then 0.2, ending at 0.
		if (factor < 0.25f) {
			return QuadEaseOut(factor / 0.25f);
		} else if (factor < 0.5f) {
			return QuadEaseIn(1 - (factor - 0.25f) / 0.25f);
		} else if (factor < 0.65f) {
			return 0.5f * QuadEaseOut((factor - 0.5f) / 0.15f);
		} else if (factor < 0.8f) {
			return 0.5f * QuadEaseIn(1 - (factor - 0.65f) / 0.15f);
		} else if (factor < 0.9f) {
			return 0.2f * QuadEaseOut((factor - 0.8f) / 0.10f);
		} else {
			return 0.2f * CubeEaseInOut(1 - (factor - 0.9f) / 0.10f);
		}
	}

	/// <summary>
	/// Inverse parabola function mainly for oscillation
	/// </summary>
	public static float InverseParabola(float factor) {
		// Maps 0..1 onto an arch: 0 at both ends, 1 at 0.5.
		float val = factor * 2 - 1;
		return -val * val + 1;
	}

	/// <summary>
	/// Bounces on start and end
	/// </summary>
	public static float Oscillation(float factor) {
		if (factor < 1f / 4) {
			return InverseParabola(factor / (1f/4));
		} else if (factor < 1f / 2) {
			return -1f / 2 * InverseParabola((factor - 1f/4) / (1f/4));
		} else if (factor < 3f / 4) {
			return 1f / 4 * InverseParabola((factor - 1f/2) / (1f/4));
		} else if (factor < 7f / 8f) {
			return -1f / 10f * InverseParabola((factor - 3f/4) / (1f/4));
		} else {
			return -1f / 10f * CubeEaseInOut(1f - (factor - 7f / 8f) / (1f / 8));
		}
	}

	public static DateTime DateTimeFromSeason(int season) {
        // Season 0 is March 2016; each season adds one calendar month, e.g. season 3 gives June
        // 2016.
        DateTime dateTime = new DateTime(2016, 3, 1);
        return dateTime.AddMonths(season);
    }

    public static DateTime GetCurrentSeasonTime() {
        // check for DST, if so subtract 7 hours else 8 hours
        try {
            if (TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now)) {
                DateTime t = DateTime.UtcNow;

                return t.AddHours(-7);
            } else {
                return DateTime.UtcNow.AddHours(-8);
            }
        } catch (Exception) {
            // If the zone lookup throws, falls back to the daylight offset.
            return DateTime.UtcNow.AddHours(-7);
        }
    }
}

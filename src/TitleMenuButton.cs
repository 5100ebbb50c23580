/// <summary>
/// Button subclass that applies the giant button style to itself in Awake.
/// </summary>
public class TitleMenuButton : UIButton
{	
	public TitleMenuButton () : base ()
	{
	}

	public void Awake() {
		this.ApplyNewButtonStyle(NewButtonStyle.GiantButtonStyle());
	}
}

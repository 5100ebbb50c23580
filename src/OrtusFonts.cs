/*
 * Loads fonts from Resources by path and caches them in one static dictionary shared by all
 * callers; the three properties are fixed-path shortcuts.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrtusFonts : MonoBehaviour 
{

	static Dictionary<string, Font> fonts;

	public static Font FontWithName(string name)
	{
		if(fonts == null)
		{
			fonts = new Dictionary<string, Font>();
		}

		if(fonts.ContainsKey(name))
		{
			return fonts[name];
		}

		Font font = (Font)Resources.Load(name);
		// A failed load is not cached, so later calls retry Resources.Load.
		if(null != font)
		{
			fonts[name] = font;
		}

		return font;
	}		

	public static Font OneleighFont
	{
		get 
		{
			return OrtusFonts.FontWithName("Fonts/OneleighProBold");
		}
	}

	public static Font RievenFont
	{
		get
		{
			return OrtusFonts.FontWithName("Fonts/RievenUncialPro");
		}
	}


	public static Font DovesFont
	{
		get
		{
			return OrtusFonts.FontWithName("Fonts/DovesType");
		}
	}
}

/*
 * Holds a color as hue in degrees, saturation, lightness and alpha, and converts both ways to
 * Unity's Color. The implicit operators let either type be assigned to the other, which is how
 * ColorShimmer edits lightness and writes the result straight back to a material.
 */
using UnityEngine;

 
public struct HSLColor
{
	public float h;
	public float s;
	public float l;
	public float a;
 
	public HSLColor(float h, float s, float l, float a)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = a;
	}
	public HSLColor(float h, float s, float l)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		a = 1f;
	}
	public HSLColor(Color c)
	{
		HSLColor temp = FromRGBA(c);
		h = temp.h;
		s = temp.s;
		l = temp.l;
		a = temp.a;
	}
	public static HSLColor FromRGBA(Color c)
	{
		float h, s, l;
		float a = c.a;
 
		float cMin = Mathf.Min(Mathf.Min(c.r, c.g), c.b);
		float cMax = Mathf.Max(Mathf.Max(c.r, c.g), c.b);
 
		l = ( cMax + cMin ) / 2f;
 
		// For gray, black or white the hue is undefined, so it is set to 0 along with saturation.
		if (cMin == cMax)
		{
			s = 0;
			h = 0;
		}
		else
		{
			float cDelta = cMax - cMin;
			// Example: pure red (1,0,0) gives l .5, delta 1, s 1 and h 0.
			s = l <= .5f ? cDelta / ( cMax + cMin ) : cDelta / ( 2 - ( cMax + cMin ) );
 
			h = 0;
 
			if (c.r == cMax)
			{
				h = ( c.g - c.b ) / cDelta;
			}
			else if (c.g == cMax)
			{
				h = 2f + ( c.b - c.r ) / cDelta;
			}
			else if (c.b == cMax)
			{
				h = 4f + ( c.r - c.g ) / cDelta;
			}
 
			// Wraps negative hues: for (1,0,.5), h is -0.5, which times 60 is -30 and is stored as
			// 330.
			h = Mathf.Repeat(h * 60f, 360f);
		}
 
		return new HSLColor(h, s, l, a);
	}
 
	public Color ToRGBA()
	{
		float r, g, b;
		float a = this.a;
 
		float max = l <= .5f ? l * ( 1 + s ) : l + s - l * s;
		float min = 2 * l - max;
 
		// Zero saturation yields a gray with every channel equal to l.
		if (s == 0)
		{
			float c = l; b = c; g = c; r = c;
		}
		else
		{
			r = Value(min, max, h + 120f);
			g = Value(min, max, h);
			b = Value(min, max, h - 120f);
		}
		
 
		return new Color(r, g, b, a);
	}
 
	/// <summary>
	/// A piecewise ramp for one channel: it rises from n1 to n2 over 0 to 60, holds n2 up to 180,
	/// falls back by 240 and stays at n1 after that. Red at h 0, s 1, l .5 gives max 1, min 0 and
	/// channels 1, 0, 0.
	/// </summary>
	static float Value(float n1, float n2, float hue)
	{
		hue = Mathf.Repeat(hue, 360);
 
		if (hue < 60)
		{
			return n1 + (n2 - n1) * hue / 60f;
		}
		else if (hue < 180)
		{
			return n2;
		}
		else if (hue < 240)
		{
			return n1 + (n2 - n1) * ( 240f - hue ) / 60f;
		}
 
		return n1;
	}
	public static implicit operator HSLColor(Color src)
	{
		return FromRGBA(src);
	}
	
	public static implicit operator Color(HSLColor src)
	{
		return src.ToRGBA();
	}
	
 
}

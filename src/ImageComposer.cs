/*
 * Builds a share image by copying the original texture and stamping the last and highest score
 * onto it digit by digit, blending each digit by its alpha.
 */
using UnityEngine;
using Spine;

public class ImageComposer : BaseClass
{
	public static ImageComposer instance;
	public Texture2D original;
	public Sprite[] digits;

	public ImageComposer()
	{
	}

	void Start()
	{
		instance = this;
	}
	public Texture2D GetImage()
	{
		Texture2D image = new Texture2D(original.width, original.height, TextureFormat.RGBA32, false);

		image.SetPixels(original.GetPixels());

		int value = VarManager.lookup["score"].lastValue;
		string st = value.ToString();
		for (int i = 0; i < st.Length; i++)
		{
			// Each number is centred on x 228 (the highest on 565) at y 50 with a 25-pixel step,
			// so for 120 the digits go to 190.5, 215.5 and 240.5, truncated to 190, 215 and 240 in
			// AddDigit; digits must hold ten sprites indexed 0 to 9.
			AddDigit(image, digits[int.Parse(st[i].ToString())].texture, new Vector2(228 - st.Length * 25 / 2.0f + 25 * i, 50));
		}

		value = VarManager.lookup["score"].highestValue;
		st = value.ToString();
		for (int i = 0; i < st.Length; i++)
		{
			AddDigit(image, digits[int.Parse(st[i].ToString())].texture, new Vector2(565f - st.Length * 25 / 2.0f + 25 * i, 50));
		}

		image.Apply();
		return image;
	}

	public void AddDigit(Texture2D tex, Texture2D digit, Vector2 pos)
	{
		Color[] pixels = tex.GetPixels((int)pos.x, (int)pos.y, digit.width, digit.height);
		Color[] blended = new Color[pixels.Length];

		Color[] digitPixels = digit.GetPixels();
		for (int i = 0; i < pixels.Length; i++)
		{
			blended[i] = Color.Lerp(pixels[i], digitPixels[i], digitPixels[i].a);
		}
		tex.SetPixels((int)pos.x, (int)pos.y, digit.width, digit.height, blended);
		tex.Apply(false);
	}
}

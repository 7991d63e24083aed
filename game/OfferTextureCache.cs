/*
 * A plain serializable pair of an icon file name and its texture; both constructors first set
 * iconFile to empty, and the second then stores the given values.
 */
using System;
using UnityEngine;

[Serializable]
public class OfferTextureCache
{
	public string iconFile;

	public Texture iconTexture;

	private bool initialized;

	public OfferTextureCache()
	{
		if (!initialized)
		{
			iconFile = string.Empty;
			initialized = true;
		}
	}

	public OfferTextureCache(string file, Texture texture)
	{
		if (!initialized)
		{
			iconFile = string.Empty;
			initialized = true;
		}
		iconFile = file;
		iconTexture = texture;
	}
}

/*
 * Keeps sprites with their storage time in a caller-supplied dictionary keyed by image name;
 * updating changes an existing entry in place, otherwise adds a new one, which overwrites any
 * entry under that name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// An image held in memory, with the time it was stored.
	/// </summary>
	[Serializable]
	public class Cache
	{
		public DateTime dateStored;
		public Sprite sprite;

		public static void AddImageToCache(string imageName, DateTime dateStored, Sprite sprite, Dictionary<string, Cache> imageCache)
		{
			imageCache[imageName] = new Cache { dateStored = dateStored, sprite = sprite };
		}

		public static void UpdateImageCache(string imageName, DateTime dateStored, Sprite sprite, Dictionary<string, Cache> imageCache)
		{
			Cache entry;
			// A name mapped to null counts as absent, so it gets a new entry.
			if (imageCache.TryGetValue(imageName, out entry) && entry != null)
			{
				entry.dateStored = dateStored;
				entry.sprite = sprite;
			}
			else
			{
				AddImageToCache(imageName, dateStored, sprite, imageCache);
			}
		}
	}
}

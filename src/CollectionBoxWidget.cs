/*
 * One box of the collection grid: a bundle's name with its collectible when the bundle is cleared,
 * an empty box when not, or a "coming soon" box filling the last row. Pooled as "CollectionBox".
 */
using UnityEngine;
using TMPro;

public class CollectionBoxWidget : BMRecycler
{
	[SerializeField] private tk2dSprite img_collection;
	[SerializeField] private TextMeshPro title;

	public void SetInfo(string name, bool cleared)
	{
		title.text = name;
		// The collectible's sprite is named like the bundle, in lower case, as on its certificate.
		img_collection.spriteName = cleared ? name.ToLower() : "collection_empty";
	}

	public void SetComingSoon()
	{
		title.text = "Coming Soon";
		img_collection.spriteName = "collection_comingsoon";
	}
}

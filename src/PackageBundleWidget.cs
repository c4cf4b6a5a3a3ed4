/*
 * One bundle of the pack list: its name and description, one entry per pack of the bundle (name
 * and a cleared, open or locked sign) and the bundle's collectible. Tapping an open pack shows its
 * levels. It is pooled as "PackageBundle" and filled again by SetInfo on every reuse.
 */
using UnityEngine;
using TMPro;

public class PackageBundleWidget : BMRecycler
{
	[SerializeField] private Camera cam;
	[SerializeField] private TextMeshPro title;
	[SerializeField] private TextMeshPro desc;
	[SerializeField] private tk2dSprite img_collection;
	[SerializeField] private TextMeshPro[] packNames;
	[SerializeField] private tk2dSprite[] packStates;

	private int firstPack, endPack;

	// Shared by every bundle, so a second tap during the leave animation starts no second switch;
	// the next list build clears it.
	private static bool isClick;

	public string BundleName { get; private set; }

	/// <summary>
	/// True when every pack of the bundle is cleared.
	/// </summary>
	public bool IsClearBundle
	{
		get
		{
			for (int i = firstPack; i < endPack; i++)
			{
				if (!DataContainer<Data.Root>.Data.packs[i].record.isClearPack)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Shows the packs [firstPack, endPack), one entry a row under the name and description.
	/// </summary>
	public void SetInfo(Data.Pack current, string name, string _desc, int firstPack, int endPack)
	{
		isClick = false;
		this.firstPack = firstPack;
		this.endPack = endPack;
		BundleName = name;
		title.text = name;
		desc.text = _desc;
		desc.transform.localPosition = new Vector3(0f, -0.8f, 0f);
		// The collectible's sprite is named like the bundle, in lower case, as on its certificate;
		// hidden until the list shows it.
		img_collection.spriteName = name.ToLower();
		img_collection.gameObject.SetActive(false);
		img_collection.transform.localPosition = new Vector3(3.5f, 0f, -0.1f);

		for (int i = 0; i < packNames.Length; i++)
		{
			int packIndex = firstPack + i;
			packNames[i].gameObject.SetActive(packIndex < endPack);
			packStates[i].gameObject.SetActive(packIndex < endPack);
			if (packIndex >= endPack)
			{
				continue;
			}

			Data.Pack pack = DataContainer<Data.Root>.Data.packs[packIndex];
			packNames[i].text = pack.name;
			packStates[i].spriteName = pack.record.isClearPack ? "pack_clear" : (IsLockPack(packIndex) ? "pack_lock" : "pack_open");
			packNames[i].transform.localPosition = new Vector3(-1f, -2f - 1.2f * i, 0f);
			packStates[i].transform.localPosition = new Vector3(3f, -2f - 1.2f * i, 0f);
		}
	}

	public void SetCollection(bool shown)
	{
		img_collection.gameObject.SetActive(shown);
	}

	/// <summary>
	/// Screen position of the collectible, where the certificate flies to.
	/// </summary>
	public Vector3 CollectionPos()
	{
		return cam.WorldToScreenPoint(img_collection.transform.position);
	}

	public void CheckViewOnCamera()
	{
		HideOutOfView(cam);
	}

	// Packs past the saved progress are locked.
	bool IsLockPack(int packIndex)
	{
		return packIndex > DataContainer<Data.Root>.Data.gameData.record.currentPackIndex;
	}

	/// <summary>
	/// packIndex counts over all packs; a pack of another bundle is left to that bundle.
	/// </summary>
	void OnClickPack(int packIndex)
	{
		if (packIndex < firstPack || packIndex >= endPack || IsLockPack(packIndex) || isClick)
		{
			return;
		}

		isClick = true;
		BMSoundHelper.Play("btn_click", false, 1.0f);
		// Set before the leave animation, which reads it to choose the exit side.
		PlaySceneHandler.PostScene = PlaySceneHandler.SCENE.LEVEL;
		PlaySceneHandler.PopupCloseWithAnimationAndShow("PackagePopup", "LevelPopup", DataContainer<Data.Root>.Data.packs[packIndex]);
	}
}

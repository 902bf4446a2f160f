using UnityEngine;

/// <summary>
/// A banner picture from the Banner atlas; place picks it, e.g. place 2 shows "banner2.png".
/// </summary>
public class BannerView : MonoBehaviour
{
	private int _place;

	public int place
	{
		get { return _place; }
		set
		{
			_place = value;
			UISprite sprite = GetComponent<UISprite>();
			sprite.atlas = SingletonMonoBehaviour<PrefabManager>.Instance.Load("Banner").GetComponent<UIAtlas>();
			sprite.spriteName = "banner" + _place.ToString() + ".png";
		}
	}
}

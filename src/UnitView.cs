using UnityEngine;

/// <summary>
/// A unit's full image, drawn by the UITexture on the same object.
/// </summary>
public class UnitView : MonoBehaviour
{
	/// <summary>
	/// complete runs once the image is loaded.
	/// </summary>
	public void SetImg(string master_id, System.Action complete = null)
	{
		Unit.LoadImg(GetComponent<UITexture>(), master_id, complete);
	}
}

/*
 * A multi-select unit list whose Reset and Submit buttons are enabled only while at least one tile
 * is selected. CheckEnabled re-evaluates the buttons at start, after each selection and after a
 * reset.
 */
using UnityEngine;


public class UnitMulitSelectListObject : UnitListSceneObject<TileListProvider, TileListItem>
{
    public GameObject Number;
    public SGTapObject ResetBtn;
    public SGTapObject SubmitBtn;

	#region implemented abstract members of UnitListSceneObject

    protected override void OnAwake ()
    {
        is_back_btn = true;
        base.OnAwake ();
        provider.height = 200;
        provider.SetMultiSelect(Number,5);
    }

    protected override void OnStart ()
    {
        if (ResetBtn != null) {
            ResetBtn.Callback = Reset;
        }

        CheckEnabled();
        base.OnStart();
    }

	protected override void onSelect (TileListData data)
	{
        CheckEnabled();
        
	}

	#endregion

    protected virtual bool IsEnabled()
    {
        return provider.getMultSelectList().Count > 0;
    }


    /// <summary>
    /// A null button is skipped, so a subclass may leave either one unassigned.
    /// </summary>
    protected virtual void CheckEnabled()
    {
        bool enabled = IsEnabled();

        if (ResetBtn != null) {
            ResetBtn.enabled = enabled;
        } 

        if (SubmitBtn != null) {
            SubmitBtn.enabled = enabled;
        }
    }

    protected virtual void Reset()
    {
        provider.ResetMultiSelect();
        CheckEnabled();
    }
}

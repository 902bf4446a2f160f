/*
 * Builds the unit menu as a list of localized labels and a list of scene names.
 */
using UnityEngine;
using System.Collections.Generic;



public class UnitScene : LabelListSceneObject
{
    public UnitScene() : base()
    {
    }

    void Awake()
    {
        OnAwake();
        is_back_btn = true;

        back_scene = "HomeScene";

        LanguageManager lang = LanguageManager.Instance;

        provider.menues = new List<string>();
        provider.menues.Add(lang.lang("menu_unit_deck"));
        provider.menues.Add(lang.lang("menu_unit_composite"));
        provider.menues.Add(lang.lang("menu_unit_evolve"));

        // The skill entry is added to the labels here, and to the scenes below, under the same
        // condition and at the same position. This keeps each label aligned with the scene in the
        // same place in the other list.
        if (User.UnlockSkillSupport()) {
            provider.menues.Add(lang.lang("menu_unit_skill"));
        }


        provider.menues.Add(lang.lang("menu_unit_equip"));
        provider.menues.Add(lang.lang("menu_unit_evolve_item"));
        provider.menues.Add(lang.lang("menu_unit_list"));
        provider.menues.Add(lang.lang("menu_unit_sell"));
        provider.menues.Add(lang.lang("menu_unit_album"));

        scenes = new List<string>();


        scenes.Add("UnitDeckScene");
        scenes.Add("UnitCompositeScene");
        scenes.Add("UnitEvolveScene");

        if (User.UnlockSkillSupport()) {
            scenes.Add("UnitSkillScene");
        }

        scenes.Add("ItemEquipScene");
        scenes.Add("UnitItemEvolveScene");

        scenes.Add("UnitListScene");
        scenes.Add("UnitSellScene");
        scenes.Add("UnitAlbumScene");
    }

}

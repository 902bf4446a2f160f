/*
 * Shown when a limit is reached. The "type" parameter 2 reveals the equipment panel, and any other
 * value reveals the unit panel. The buttons lead to the bag-limit shop, the composite, sell and
 * equipment scenes.
 */
using UnityEngine;

public class UnitLimitOverScene : SceneObject
{

    [SerializeField]
    GameObject unit;

    [SerializeField]
    GameObject equip;
    // Use this for initialization
    void Start ()
    {
        int type = getParam<int>("type");

        // Type 1 and any unrecognized value both reach the default branch and show the unit panel.
        switch (type)
        {
            case 2:
             equip.SetActive(true);
            break;
            case 1:
            default:
                unit.SetActive(true);
                break;
        }
        OnStart();
    }

    public void OnBtn1()
    {
        SceneManager.Instance.changeScene("ShopUnitBagLimitScene");
    }

    public void OnBtn2()
    {
        SceneManager.Instance.changeScene("UnitCompositeScene");
    }

    public void OnBtn3()
    {
        SceneManager.Instance.changeScene("UnitSellScene");
    }

    public void OnEquip()
    {
        SceneManager.Instance.changeScene("ItemEquipScene");
    }

}

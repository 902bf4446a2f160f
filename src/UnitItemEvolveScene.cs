using UnityEngine;
using System.Collections;

public class UnitItemEvolveScene : SceneObject {

    // Use this for initialization
    void Start ()
    {
        is_back_btn = true;
        IDictionary data = DataManager.Instance.item_evolve;
        foreach (string k in data.Keys) {
            IDictionary d = (IDictionary)data[k];

            // A key whose fifth character is "3" goes in Grid2, so keys must be at least five
            // characters long.
            if (k.Substring(4,1) == "3") {
                Debug.Log(k);
                transform.FindLabel("Grid2/" + k + "/Label").text = "x" + d["cnt"].ToString();
                transform.FindLabel("Grid2/" + k + "/Name").text = d["name"].ToString();
            } else {

                // Items with no slot in Grid are skipped.
                if (base.transform.Find("Grid/" + k) == null) {
                    continue;
                }
                transform.FindLabel("Grid/" + k + "/Label").text = "x" + d["cnt"].ToString();
                transform.FindLabel("Grid/" + k + "/Name").text = d["name"].ToString();
            }
        }

        OnStart();
    }
}

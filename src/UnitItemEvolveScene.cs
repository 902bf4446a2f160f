/*
 * Shows the count and name of each evolution item in DataManager.item_evolve. Each item is written
 * into the child object named by its key.
 */
using UnityEngine;
using System.Collections;

public class UnitItemEvolveScene : SceneObject {

    // Use this for initialization
    void Start ()
    {
        is_back_btn = true;
        IDictionary data = DataManager.Instance.item_evolve;
        foreach (string key in data.Keys) {
            IDictionary item = (IDictionary)data[key];

            // The fifth character of the key chooses the grid: "3" goes to Grid2, anything else to
            // Grid. Keys with no matching child under Grid are skipped.
            if (key.Substring(4,1) == "3") {
                Debug.Log(key);
                transform.FindLabel("Grid2/" + key + "/Label").text = "x" + item["cnt"].ToString();
                transform.FindLabel("Grid2/" + key + "/Name").text = item["name"].ToString();
            } else {

                if (transform.Find("Grid/" + key) == null) {
                    continue;
                }
                transform.FindLabel("Grid/" + key + "/Label").text = "x" + item["cnt"].ToString();
                transform.FindLabel("Grid/" + key + "/Name").text = item["name"].ToString();
            }
        }

        OnStart();
    }
}

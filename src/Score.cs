/*
 * Keeps local score dictionaries per category through DataManager. Init gives each category that
 * has nothing loaded an empty in-memory dictionary. Exist, Get and Set then load that dictionary
 * and cast it to IDictionary, so they assume Init has run. Set only adds new keys and saves the
 * category when it does, so stored values are write-once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ローカルスコア
/// </summary>
public class Score
{


    public static string QUEST_AREA_SCORES = "quest_area_scores";
    public static string QUEST_STAGE_SCORES = "quest_stage_scores";
    public static string MISSION = "mission";
    public static string UNIT = "unit";
    public static string BUNDLES = "bundles";
    public static string TUTORIAL_SCORES = "tutorial_scores";
    public static string ITEM_EVENT = "item_event";

    public static void Init()
    {
        _InitScore(QUEST_STAGE_SCORES);
        _InitScore(QUEST_AREA_SCORES);
        _InitScore(MISSION);
        _InitScore(UNIT);
        _InitScore(BUNDLES);
        _InitScore(TUTORIAL_SCORES);
        _InitScore(ITEM_EVENT);
    }

    /// <summary>
    /// BUNDLES is left out here, so its entries are kept while the other categories are removed and
    /// re-created.
    /// </summary>
    public static void Reset()
    {
        Delete(QUEST_STAGE_SCORES);
        Delete(QUEST_AREA_SCORES);
        Delete(MISSION);
        Delete(UNIT);
        Delete(TUTORIAL_SCORES);
        Delete(ITEM_EVENT);
        Init();
    }

    public static void Delete(string category)
    {
        DataManager.Instance.Remove(category);
    }

    private static void _InitScore(string category)
    {
        var scores = DataManager.Instance.Load(category);
        if (scores == null)
        {
            DataManager.Instance.setMemory(category, new Dictionary<string,object>());
        }
    }

    public static bool Exist(string category, string key)
    {
        IDictionary scores = (IDictionary)DataManager.Instance.Load(category);
        return scores.Contains(key);
    }

    /// <summary>
    /// A missing key returns default(T), for example 0 for int. A present value is cast straight to
    /// T, so a boxed value must be stored as exactly T or the cast throws.
    /// </summary>
    public static T Get<T>(string category, string key)
    {
        if(!Exist(category, key)) {
            return default(T);
        }
        IDictionary scores = (IDictionary)DataManager.Instance.Load(category);
        return (T)scores[key];
    }
    public static void Set(string category, string key, object  value)
    {
        IDictionary scores = (IDictionary)DataManager.Instance.Load(category);
        Debug.Log("save " + key);
        if(!scores.Contains(key)) {
            Debug.Log("save");

            scores.Add(key, value);
            DataManager.Instance.Save(category, scores);
        }

    }
}

/*
 * Holds the skin catalogue as a persistent singleton. Awake indexes the inspector's skins by id,
 * Start looks up the saved selection, and SelectSkin stores the player's choice in player prefs.
 * ListFromTex and GetNextID append textures not yet in the list, each with a fresh id.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

public class Skin : MonoBehaviour
{
    public static Skin instance;

    public Texture2D[] text;
    public int currentSkinId = 0;
    public SkinData currentSkin;
    public Dictionary<int, SkinData> skinDictionary = new Dictionary<int, SkinData>();
    public List<SkinData> skins = new List<SkinData>();

    void Awake()
    {
        if(instance !=null)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this);
            foreach(SkinData skinData in this.skins)
            {
                // Dictionary.Add throws on a repeated id, so ids in the list must be unique.
                this.skinDictionary.Add(skinData.id, skinData);
            }
        }
    }

	void Start ()
    {
        currentSkinId = PlayerPrefs.GetInt("skin", 0);
        // An id with no entry leaves currentSkin null.
        skinDictionary.TryGetValue(currentSkinId, out currentSkin);
	}

    public void SelectSkin(SkinData skinData)
    {
        if(skinData == null)
        {
            // Id 0 is saved to mean no skin.
            currentSkinId = 0;
            currentSkin = null;
        }
        else
        {
            currentSkinId = skinData.id;
            currentSkin = skinData;
        }

        PlayerPrefs.SetInt("skin", currentSkinId);
        PlayerPrefs.Save();
    }

    void Update ()
    {
    }

    public void ListFromTex()
    {
        for (int i = 0; i < text.Length; i++)
        {
            Texture2D texture2D = text[i];
            bool alreadyListed = false;

            for (int i2 = 0; i2 < skins.Count; i2++)
            {
                if (skins[i2].texture == texture2D)
                {
                    alreadyListed = true;
                }
            }

            if (alreadyListed == false)
                skins.Add(new SkinData()
                {
                    texture = texture2D,
                    id = GetNextID()
                });
        }
        
    }

    /// <summary>
    /// Returns the smallest positive id unused in skins: with ids 1, 2 and 4 it tries 1 and 2, then
    /// returns 3. It never returns 0.
    /// </summary>
    public int GetNextID()
    {
        int id = 0;

        bool end = true;

        while(end)
        {
            end = false;

            id++;
            for (int i2 = 0; i2 < skins.Count; i2++)
            {
                if (skins[i2].id == id)
                {
                    end = true;
                }
            }
        }

        return id;
    }

    public void RandomizeList()
    {
        // Shuffles by sorting on random keys, and skinDictionary is left as it was built.
        skins = skins.OrderBy(el => Random.Range(0, 10000000)).ToList();
    }
}

[System.Serializable]
public class SkinData
{
    public Texture2D texture;
    public bool premium;
    public int id;
    public bool whiteBorder;

    public bool hidden;
}

/*
 * Fills prebuilt SkinEntry slots with skins. Start splits entries into normal and premium slots
 * and gives null (no skin) the first normal slot. It then gives each non-hidden skin, in list
 * order, the next free slot of its kind and destroys the component of unused slots. Each frame it
 * deactivates entries that sit far outside the screen width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class SkinContent : MonoBehaviour
{
    public Skin skinHolder;

    public List<SkinEntry> entries = new List<SkinEntry>();

    public SkinEntry skinEntryPrefab;
    public SkinEntry skinEntryPremiumPrefab;
    public float elementSize;
    public float elementPremiumSize;
    public float offset;
    public float elementSizeVertical;

    public Vector2 randomness;

    private List<SkinEntry> normalEntries;
    private List<SkinEntry> premiumEntries;

    void Start()
    {
        normalEntries = entries.Where(el => !el.isPremium).ToList();
        premiumEntries = entries.Where(el => el.isPremium).ToList();
        AssignSkin(null);
        for (var index = 0; index < Skin.instance.skins.Count; index++)
        {
            var skinData = Skin.instance.skins[index];
            if (!skinData.hidden)
                AssignSkin(skinData);
        }
        for (var index = 0; index < entries.Count; index++)
        {
            var entry = entries[index];
            if (!entry.isAssigned)
            {
                // Destroy on a component removes only the SkinEntry script; its GameObject stays
                // in the scene.
                Destroy(entry);
            }
        }
    }

    void AssignSkin(SkinData data)
    {
        // null counts as a normal skin, so the no-skin choice takes the first normal slot.
        if (data == null || !data.premium)
        {
            // Normal Skin
            for (var index = 0; index < normalEntries.Count; index++)
            {
                var entry = normalEntries[index];
                if (!entry.isAssigned)
                {
                    entry.isAssigned = true;
                    entry.skinData = data;
                    return;
                }
            }
        }
        else
        {
            // Premium Skin
            for (var index = 0; index < premiumEntries.Count; index++)
            {
                var entry = premiumEntries[index];
                if (!entry.isAssigned)
                {
                    entry.isAssigned = true;
                    entry.skinData = data;
                    return;
                }
            }
        }
        // Reached only when every slot of the needed kind is already taken; that skin then gets no
        // entry.
        Debug.LogErrorFormat("Missing Skin Slot For: {0}", data.id);
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < entries.Count; i++)
        {
            var entry = entries[i];
            // Entries whose SkinEntry was destroyed in Start compare equal to null and are
            // skipped.
            if (entry != null)
            {
                Vector3 pos = entry.transform.position;
                // The kept band runs from -30% to 130% of screen width. On a 1000-pixel-wide
                // screen, x below -300 or above 1300 deactivates the entry.
                if (pos.x < -Screen.width*0.3f || pos.x > Screen.width*1.3f)
                {
                    entry.gameObject.SetActive(false);
                }
                else
                {
                    entry.gameObject.SetActive(true);
                }
            }
        }

    }
}

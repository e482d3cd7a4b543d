/*
 * Singleton holding the hair piece's folicles and its wool sprites. Init collects the Folicle
 * children of hairpiece and generates each one, only on its first call. Every call then resets
 * them and activates the piece. CleanHair and ResetHair loop over the same list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HairManager : MonoBehaviour
{
	public static HairManager sInst;

	public GameObject hairpiece;
	
	/// <summary>
	/// Filled only on the first Init; later calls reuse it.
	/// </summary>
	List<Folicle> folicles = new List<Folicle>();

	public bool initialised = false;

	public woolVariations[] wool;

    public GameObject tuftPrefab;

    public void Init()
    {
        if (!initialised)
        {
            // get folilces
            for (int i = 0; i < hairpiece.transform.childCount; i++)
            {
                Folicle f;
                // The assignment inside the condition uses Unity's object-to-bool test, so
                // children without a Folicle are skipped.
                if (f = hairpiece.transform.GetChild(i).GetComponent<Folicle>())
                {
                    folicles.Add(f);
                }
            }

            // make hairs
            foreach (Folicle f in folicles)
            {
                f.GenerateFolicle();
            }

            initialised = true;
        }


        // reset
        ResetHair();
        hairpiece.SetActive(true);
    }

    void Awake()
    {
        Global.Assert(sInst == null, "Singleton fail. Instance already exists: " + sInst);
        sInst = this;
    }
    
	void Update(){
		
	}

	public Sprite GetWoolSprite(float size)
	{
		int numVariations = sInst.wool.Length;
		// Maps size to a variation bucket: with 4 variations, size 0.6 gives (int)2.4 = 2, size
		// 1.0 gives 4 clamped to 3, and a negative size clamps to 0.
		int variation = Mathf.Clamp((int)(size * numVariations),0,numVariations-1);
		return wool[variation].GetRandomWool();
	}

	[System.Serializable]
	public class woolVariations
	{
		public Sprite[] woolVariants;
		
		/// <summary>
		/// Returns the first sprite of the set.
		/// </summary>
		public Sprite GetRandomWool()
		{		
			return woolVariants[0];
		}
	}

    public void CleanHair()
    {
        foreach (Folicle f in folicles)
        {
            f.CleanFolicle();

            // Every folicle is wobbled with AddWobble(1000) right after it is cleaned.
            f.AddWobble(1000);
        }
    }

    public void ResetHair()
    {
        foreach (Folicle f in folicles)
        {
            f.ResetFolicle();
        }
    }
}

/*
 * On start, activates the child "US" when the native country code is exactly "US", and the child
 * "NonUS" otherwise.
 */
using UnityEngine;
using com.draritec.lib;

public class ShowHideUS : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        bool isUS = false;
        var countryCode = com.draritec.lib.Native.GetCountryCode();

        if (countryCode == "US")
        {
            isUS = true;
        }

        ExtendGameObject.FindChild(this.gameObject, "US").SetActive(isUS);
        ExtendGameObject.FindChild(this.gameObject, "NonUS").SetActive(!isUS);
    }
	

}

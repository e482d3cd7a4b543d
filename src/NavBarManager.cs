/*
 * Holds the nav bar's home buttons. UpdateNavBar hides the home button while the title page is
 * current.
 */
using UnityEngine;

public class NavBarManager : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void UpdateNavBar()
    {
        homeButton.SetActive(NavigationManager.sInst.currentPage != NavigationManager.ePages.EP_TITLE);
    }

    public GameObject homeButton;
    public GameObject homeConfirmButton;
}

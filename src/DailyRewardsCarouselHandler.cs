using UnityEngine;

public class DailyRewardsCarouselHandler : MonoBehaviour {
    
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}
}

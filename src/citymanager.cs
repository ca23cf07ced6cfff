/*
 * city holds one city's population, sprite and destroyed flag; citymanager tracks all of them.
 * Start caches each city's position and a private destroyed array, then sums populations.
 * RegisterRocketHit destroys cities near an impact and Reset restores them; both keep the private
 * array and the city flags in step.
 */
using UnityEngine;

public class city :MonoBehaviour
{
	public int population;
	public tk2dSprite citysprite;
	
	public bool destroyed;
	
}

public class citymanager : MonoBehaviour
{
	public city[] allcities;
	public Vector3[] allpositions;
	private bool[] destroyed;
	
	public int totalpopulation;
	public int restpopulation;
	
	private	float rocketradius = 5.0f;
	
	// Use this for initialization
	void Start ()
	{
		allpositions = new Vector3[allcities.Length];
		destroyed = new bool[allcities.Length];
		for(int i = 0; i < allcities.Length; i++)
		{
			allpositions[i] = allcities[i].transform.position;
			destroyed[i] = false;
		}
		calculatePopulation();
	}
	
	public void calculatePopulation(){
		totalpopulation = 0;
		restpopulation = 0;
		
		for(int i = 0; i < allcities.Length; i++)
		{
			totalpopulation += allcities[i].population;
			// restpopulation counts only cities not flagged in the private array.
			if(!destroyed[i])
			{
				restpopulation += allcities[i].population;
			}
		}
	}
	
	public void RegisterRocketHit(Vector3 epicenter){
		// Go through all cities - if not destroyed and within hit circle - destroy
		for(int i = 0; i < allcities.Length; i++)
		{
			// With an empty flag array no city can be hit.
			if(destroyed.Length > 0 && !destroyed[i])
			{
				// Distances use positions cached at Start, not live transforms; with radius 5, a
				// city 3 units from the epicenter is destroyed and one exactly 5 away is not.
				if( (allpositions[i] - epicenter ).magnitude < rocketradius)
				{
					Shell.Instance.Menuswitcher.RegisterAlert( allcities[i].gameObject.name.ToLower(), allcities[i].population.ToString(), Menuswitcher.AlertTypes.CityDestroyed );
					allcities[i].citysprite.spriteId = allcities[i].citysprite.GetSpriteIdByName("2a_city-icon-destroyed");
					allcities[i].destroyed = true;
					destroyed[i] = true;
					calculatePopulation();
				}
			}
		}
	}
	
	public void Reset(bool isSoftReset)
	{
		if(isSoftReset)
		{
			allpositions = new Vector3[allcities.Length];
			destroyed = new bool[allcities.Length];
			for(int i = 0; i < allcities.Length; i++)
			{
				allcities[i].citysprite.spriteId = allcities[i].citysprite.GetSpriteIdByName("2a_city-icon");
				allpositions[i] = allcities[i].transform.position;
				allcities[i].destroyed = false;
				destroyed[i] = false;
			}
			calculatePopulation();
		}
		else
		{
			for(int i = 0; i < allcities.Length; i++)
			{
				allcities[i].citysprite.spriteId = allcities[i].citysprite.GetSpriteIdByName("2a_city-icon");
				allcities[i].destroyed = false;
			}
			
			allpositions = new Vector3[0];
			destroyed = new bool[0];
			totalpopulation = 0;
			restpopulation = 0;
			rocketradius = 5.0f;
		}
		// Both branches end in Start, which rebuilds positions, flags and totals from the current
		// cities.
		Start();
	}
}

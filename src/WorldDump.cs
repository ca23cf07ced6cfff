/*
 * A debug tool that draws a button and, when it is clicked, writes one tab-separated line per
 * GameObject tagged "nation" to a fixed file, replacing any earlier dump. The columns are name,
 * state, position as x|y|z, alliance, the tech tree's starting rocket capacity, current max
 * capacity, cruise, IRBM and ICBM counts, then land and sea-bridge neighbours, each joined with
 * "|".
 */
using UnityEngine;
using System.IO;

public class WorldDump : MonoBehaviour {
    private string fileName = "Assets/scripts/AI/Auto/WorldDump.txt";

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 100, 30), "DumpTheWorld!"))
        {
            DumpTheWorld();
        }
    }


    void DumpTheWorld()
    {
        int nationCount = 0;

        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }
        StreamWriter writer = File.CreateText(fileName);

        // Every tagged object must carry a Nation component; otherwise n is null and the first use
        // below throws.
        GameObject[] nats = GameObject.FindGameObjectsWithTag("nation");
        string buffer;
        foreach (GameObject nat in nats)
        {
            buffer = string.Empty;
            Nation n = nat.GetComponent<Nation>();
            buffer += n.name;
            buffer += "\t";
            buffer += n.currentstate;
            buffer += "\t";
            buffer += n.transform.position.x + "|" + n.transform.position.y + "|" + n.transform.position.z;
            buffer += "\t"; 
            buffer += n.CurrentAlliance;
            buffer += "\t";
            buffer += n.CurrentTechTree.MaxRocketCapacityStart;
            buffer += "\t";
            buffer += n.MaxRocketCapacity;
            buffer += "\t";
            buffer += n.NumRocketsOfType(RocketController.TYPE_CRUISE);
            buffer += "\t";
            buffer += n.NumRocketsOfType(RocketController.TYPE_IRBM);
            buffer += "\t";
            buffer += n.NumRocketsOfType(RocketController.TYPE_ICBM);
            buffer += "\t";
            foreach (Nation borderNeighbor in n.neighbors)
            {
                buffer += borderNeighbor.name;
                buffer += "|";
            }
            // Drops the trailing "|" only when at least one neighbour was written, so neighbours A
            // and B give "A|B" and an empty list leaves the column empty.
            if (n.neighbors.Length > 0)
            {
                buffer = buffer.Substring(0, buffer.Length -1);
            }
            buffer += "\t";
            foreach (Nation borderNeighbor in n.neighborsSeabridge)
            {
                buffer += borderNeighbor.name;
                buffer += "|";
            }
            // Same trimming for sea-bridge neighbours.
            if (n.neighborsSeabridge.Length > 0)
            {
                buffer = buffer.Substring(0, buffer.Length - 1);
            }

            writer.WriteLine(buffer);
            nationCount++;
        }
        writer.Close();
    }
}

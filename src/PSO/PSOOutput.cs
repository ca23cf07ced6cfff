/*
 * Draws a debug overlay with one text line per CPU-controlled AI, showing its current settings,
 * rockets, health, tech levels and aggression from the decision map. The single instance is built
 * at static initialisation and reached through Instance. InitWith must run before Log, because it
 * adds the camera and creates the text array that Log writes into. Log picks the line from the
 * AI's index minus one, so indexes run from 1 to the number passed to InitWith.
 */
using UnityEngine;

namespace PSO {
    public class PSOOutput {
        public const bool RUNNING = false;
        const bool STANDALONE = false;

        Font font;
        AI.DecisionMap decisionMap;
        public GUIText[] d;
        GameObject psoOutput;

        /// <summary>
        /// The constructor is private, so _instance is the only object, and it requires
        /// AI.DecisionMap.Instance to be available when this class is first touched. The GUILayer
        /// lets the camera added in InitWith render GUIText.
        /// </summary>
        PSOOutput() {
            this.decisionMap = AI.DecisionMap.Instance;

            this.psoOutput = new GameObject("psoOutput");
            psoOutput.AddComponent<GUILayer>();
        }

        static PSOOutput _instance = new PSOOutput();
       
        public void InitWith(int numOfCPUEnemies) {
            psoOutput.AddComponent<Camera>();
            // Clearing only depth draws the overlay on top of other cameras' output. Clip planes a
            // million units out leave no scene geometry in range, so only the text renders.
            psoOutput.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
            psoOutput.GetComponent<Camera>().nearClipPlane = 1000000f;
            psoOutput.GetComponent<Camera>().farClipPlane = 1000001f;
            d = new GUIText[numOfCPUEnemies];

            for (int t = 0; t < numOfCPUEnemies; t++) {
                GameObject g = new GameObject("GUIText " + t);
                g.transform.parent = psoOutput.transform;

                d[t] = g.AddComponent<GUIText>();
                d[t].text = "d " + t;
                d[t].fontSize = 11;
                d[t].transform.position = new Vector3(0.025f, 0.95f - 0.05f * t, 20);
            }
        }

        public void Log(AI.Subcommandante sc, double invocationTime) {
            AI.DecisionMapEntry dme = decisionMap.GetDMEFromAI(sc);
            // An AI counts as alive while its total health is above zero; otherwise the second
            // branch prints a dead line.
            if(dme.HealthTotal > 0f) {
                 // Placeholder {20} is the first three characters of the alliance name, which
                 // requires every alliance name to have at least three characters.
                 d[sc.index - 1].text = string.Format(
                    "{0:00} {20}: A:{1:0.0} A:{2:0.0} E:{3:0.0} R:{4:0.0} D:{5:0.0} /N:{6:00} R:{7:00}|{8:00}|{9:00} H:{10:000}/{11:00.0} TT:{12}/{13}/{14}/{15} AG:{16:0.00}/{17} {18} {19}",
                    (int)sc.AssignedAllianceName,
                    sc.SettingsFromAI.ArmCurrent,
                    sc.SettingsFromAI.AttackCurrent,
                    sc.SettingsFromAI.ExpansionCurrent,
                    sc.SettingsFromAI.ResearchCurrent,
                    sc.SettingsFromAI.DisarmCurrent,
                    dme.NumNations,
                    dme.NumRocketsOfType[RocketController.TYPE_CRUISE],
                    dme.NumRocketsOfType[RocketController.TYPE_IRBM],
                    dme.NumRocketsOfType[RocketController.TYPE_ICBM],
                    dme.HealthTotal,
                    dme.HealthAverage,
                    sc.TechTree.GetLevel(AI.TechTree.Branches.MISSILE),
                    sc.TechTree.GetLevel(AI.TechTree.Branches.NATION),
                    sc.TechTree.GetLevel(AI.TechTree.Branches.RECON),
                    sc.TechTree.GetLevel(AI.TechTree.Branches.EFFICIENCY),
                    dme.AgressionFactor,
                    dme.AttacksOverall,
                    sc.CommandMode,
                    sc.IsAttacking,
                    sc.AssignedAllianceName.ToString().Substring(0, 3));
                 // Resetting to a blank after each log means the next line shows only attack
                 // markers set since this call.
                 sc.IsAttacking = " ";

            }
            else {
                d[sc.index - 1].text = string.Format("{0}:{1} is dead                                                                                                               ", (int)sc.AssignedAllianceName, dme.Alliance.AllianceName);
            }
        }

        public static PSOOutput Instance {
            get {
                return _instance;
            }
        }
    }
}

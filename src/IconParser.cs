/*
 * Turns resource keywords in a string into TextMeshPro inline sprite tags, through a singleton set
 * in Awake that other code reaches via instance.
 */
using UnityEngine;

public class IconParser : MonoBehaviour
{
    //all the vital material types. add icons here as needed
    public static IconParser instance { get; private set; }

    /// <summary>
    /// The last instance to wake replaces the reference.
    /// </summary>
    private void Awake() {
        instance = this;
    }

    /// <summary>
    /// Each keyword becomes a space plus a sprite tag of the same name, so "5 EnergyMaterial"
    /// yields "5  &lt;sprite name="EnergyMaterial"/&gt;". Replacement is case-sensitive and also
    /// matches inside longer words.
    /// </summary>
    public string Parse(string Text){
        Text = Text.Replace("LifeSupportMaterial", " <sprite name=\"LifeSupportMaterial\"/>");
        Text = Text.Replace("BuildingMaterial", " <sprite name=\"BuildingMaterial\"/>");
        Text = Text.Replace("EnergyMaterial", " <sprite name=\"EnergyMaterial\"/>");
        Text = Text.Replace("ConductiveMaterial", " <sprite name=\"ConductiveMaterial\"/>");
        Text = Text.Replace("ResearchCredit", " <sprite name=\"ResearchCredit\"/>");
        Text = Text.Replace("StorageCapacity", " <sprite name=\"StorageCapacity\"/>");
        Text = Text.Replace("Population", " <sprite name=\"Population\"/>");
        Text = Text.Replace("SettlerMorale", " <sprite name=\"SettlerMorale\"/>");
        return Text;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

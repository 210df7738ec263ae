/*
 * Holds Run rows synced from a sheet; Sync also derives each run's StageList from its Stages text,
 * and GetRunById finds a run by RunID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "RunList", menuName = "RunList")]
public class RunList : ScriptableObject
{
    public string sheetId;
    public string gId;

    public List<Run> runs;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<Run>(sheetId, gId, (list) =>
        {
            runs = list;
        });
        // Runs after FillData returns and splits on '*': Stages "a*b*c" gives ["a","b","c"], and
        // "a**b" keeps an empty middle entry.
        foreach (var run in runs)
        {
            run.StageList = run.Stages.Split('*').ToList();
        }
    }

    public Run GetRunById(int runId)
    {
        return runs.Where(run => run.RunID == runId).FirstOrDefault();
    }
}

[System.Serializable]

public class Run
{
    public int RunID;
    public string Stages;
    public List<string> StageList;
}

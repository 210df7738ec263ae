/*
 * Asset for one paragraph: an id, a multi-line description, a locale string and isTranslated,
 * which starts true.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/Paragraph")]
public class ParagraphSO : ScriptableObject
{
    [Space]
    [Header("Basics")]
    public int id;

    [TextArea(15, 10)]
    public string description;

    public string descriptionLocale;

    public bool isTranslated = true;


}

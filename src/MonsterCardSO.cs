/*
 * Plain asset with a monster sprite, an HP value and two more sprites; nothing syncs it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Monster Card", menuName = "MonsterCard")]
public class MonsterCardSO : ScriptableObject
{
    public Sprite monsterImage;
    public int monsterHP;
    public Sprite exactRoll1;
    public Sprite exactRoll2;
}

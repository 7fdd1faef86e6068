using UnityEngine;

/// <summary>The game scene's goal area: blocks of the level's mass type add their mass, star boxes count one.</summary>
public class Collector : MonoBehaviour
{
    public LevelMap selectedLevelMap;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (selectedLevelMap == null)
            return;
        if (collision.CompareTag("Block"))
        {
            Block block = collision.GetComponent<Block>();
            if (block.type == selectedLevelMap.massType)
                selectedLevelMap.currentMass += block.mass;
        }
        else if (collision.CompareTag("StarBox"))
        {
            selectedLevelMap.currentBox++;
        }
        selectedLevelMap.SetRequirement();
        selectedLevelMap.Check();
    }

    public void Clean()
    {
        selectedLevelMap = null;
    }
}

using System;
using UnityEngine;
using ZalraFen;

/// <summary>
/// Something that rises through the room one row a turn: a poly or a power-up. Level is its row,
/// -1 while it is still below the grid.
/// </summary>
public class GameItem : MonoBehaviour
{
    public Playground Playground { get; set; }
    public int Level { get; set; }
    public int MaxLevel { get; set; }

    /// <summary>
    /// The item's width in world units, kept as its scale.
    /// </summary>
    public float Size
    {
        get => transform.localScale.x;
        set => transform.localScale = Vector3.one * value;
    }

    public virtual void OnSpawned()
    {
    }

    public virtual void OnMovedToLevel()
    {
    }

    [Serializable]
    public class ItemData : DataObject
    {
        public ItemData(GameItem item)
        {
            SetObject("x", item.transform.position.x);
            SetObject("y", item.transform.position.y);
            SetObject("level", item.Level);
        }

        public void Load(GameItem item)
        {
            item.transform.position = new Vector2(GetObject<float>("x"), GetObject<float>("y"));
            item.Level = GetObject<int>("level");
        }
    }
}

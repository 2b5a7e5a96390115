using System;
using UnityEngine;
using UnityEngine.UI;
using ZalraFen;

/// <summary>
/// A numbered polygon. Its outline, a regular polygon of pointCount corners, is its collider: each
/// hit by a shot ball takes 1 HP off, and at 0 HP it goes.
/// </summary>
public class Poly : GameItem
{
    public enum Type
    {
        Normal,
        Bomb,
        Star
    }

    public Type type;
    public int pointCount = 4;
    public RangeInteger randomPointCount = new RangeInteger(3, 6);

    public EdgeLine outline;
    public Text hpLabel;
    public Color normalColor = Color.white;
    public Color bombColor = Color.red;
    public Color starColor = Color.yellow;

    public int HP { get; set; }
    public int MaxHP { get; set; }
    /// <summary>
    /// Degrees the outline is turned by.
    /// </summary>
    public float Rotation { get; set; }

    public void SetRandomPointCount()
    {
        pointCount = randomPointCount.Rnd;
    }

    /// <summary>
    /// Lays the outline out as a closed regular polygon inside the item's unit square.
    /// </summary>
    public override void OnSpawned()
    {
        var points = new Vector2[pointCount + 1];
        for (int i = 0; i <= pointCount; i++)
        {
            points[i] = Quaternion.Euler(0, 0, Rotation + 360f * i / pointCount) * new Vector3(0.5f, 0);
        }
        outline.SetPoints(points);
    }

    public void UpdateAppearance()
    {
        hpLabel.text = HP.ToString();
        outline.line.startColor = outline.line.endColor = type == Type.Bomb ? bombColor : type == Type.Star ? starColor : normalColor;
    }

    public override void OnMovedToLevel()
    {
        if (Level >= MaxLevel)
        {
            Playground.OnPolyTouchedMax();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        var ball = collision.gameObject.GetComponent<Ball>();
        // A poly already at 0 HP waits for its destroy at the end of the frame.
        if (ball == null || ball.state != Ball.State.Shoot || HP <= 0) return;

        HP--;
        UpdateAppearance();
        Playground.OnBallHitPoly(ball, this, 1);
        if (HP <= 0)
        {
            Playground.OnPolyDead(this);
            Playground.items.Remove(this);
            Destroy(gameObject);
        }
    }

    [Serializable]
    public class PolyData : ItemData
    {
        public PolyData(Poly poly) : base(poly)
        {
            SetObject("hp", poly.HP);
            SetObject("max-hp", poly.MaxHP);
            SetObject("type", poly.type);
            SetObject("rotation", poly.Rotation);
            SetObject("point-count", poly.pointCount);
        }

        public void Load(Poly poly)
        {
            base.Load(poly);
            poly.HP = GetObject<int>("hp");
            poly.MaxHP = GetObject<int>("max-hp");
            poly.type = GetObject<Type>("type");
            poly.Rotation = GetObject<float>("rotation");
            poly.pointCount = GetObject<int>("point-count");
            poly.OnSpawned();
            poly.UpdateAppearance();
        }
    }
}

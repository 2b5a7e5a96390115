using System;
using UnityEngine;
using ZalraFen;

/// <summary>
/// A trigger that gives one more ball to the round when a shot ball passes through it, and goes.
/// </summary>
public class PowerUp : GameItem
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        var ball = other.GetComponent<Ball>();
        // Leaving the items first makes a second ball in the same step find it gone.
        if (ball == null || ball.state != Ball.State.Shoot || Playground.items.Remove(this) == false) return;

        Playground.SpawnMoreBall(ball);
        Destroy(gameObject);
    }

    [Serializable]
    public class PowerupData : DataObject
    {
        public PowerupData(PowerUp powerup)
        {
            SetObject("x", powerup.transform.position.x);
            SetObject("y", powerup.transform.position.y);
            SetObject("level", powerup.Level);
        }

        public void Load(PowerUp powerup)
        {
            powerup.transform.position = new Vector2(GetObject<float>("x"), GetObject<float>("y"));
            powerup.Level = GetObject<int>("level");
        }
    }
}

using System;
using UnityEngine;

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
    public class PowerupData : ItemData
    {
        public PowerupData(PowerUp powerup) : base(powerup)
        {
        }
    }
}

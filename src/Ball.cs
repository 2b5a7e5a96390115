/*
 * Switches a ball between three physics setups through SetState, which changes simulation, gravity
 * scale and collider material together. Collisions with the outside edge and entering the centre
 * trigger are passed to Playground, which must be assigned before the ball can touch either.
 * BallData saves and restores only its position.
 */
using System;
using UnityEngine;
using ZalraFen;

/// <summary>
/// A ball. Idle, it falls under gravity down the ramps to the centre; shot, it flies without
/// gravity and bounces fully; sucked, tweens carry it back up with no physics.
/// </summary>
public class Ball : MonoBehaviour
{
    public enum State
    {
        Idle,
        Shoot,
        Suck
    }

    public float size = 0.3f;
    public float bigSize = 0.4f;

    public SpriteRenderer mainRenderer;
    public SpriteRenderer secondRenderer;
    public TrailRenderer trail;
    public PhysicsMaterial2D shootMaterial;
    public PhysicsMaterial2D idleMaterial;

    public Playground Playground { get; set; }
    public Rigidbody2D rb { get; private set; }
    public State state { get; private set; }

    public Sprite Sprite { get => mainRenderer.sprite; set => mainRenderer.sprite = value; }
    public Color TrailColor { get => trail.startColor; set => trail.startColor = value; }
    public Color ColorMain { get => mainRenderer.color; set => mainRenderer.color = value; }
    public Color ColorSecondary { get => secondRenderer.color; set => secondRenderer.color = value; }

    public bool AffectPhysics { get => rb.simulated; set => rb.simulated = value; }

    private CircleCollider2D circle;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        circle = GetComponent<CircleCollider2D>();
        // The ball's diameter comes from its scale, set once on wake from size.
        transform.localScale = Vector3.one * size;
    }

    /// <summary>
    /// byPlayer is true for the player's shot, which dispatches BALL_SHOT.
    /// </summary>
    public void SetBallShot(bool byPlayer)
    {
        // Shot: simulated, no gravity, bouncy material.
        SetState(State.Shoot, true, 0, shootMaterial);
        if (byPlayer)
        {
            EventDispatcher.Instance.Dispatch("BALL_SHOT", this);
        }
    }

    public void SetBallSuck()
    {
        // Not simulated, so tweens can move it without the rigidbody interfering.
        SetState(State.Suck, false, 0, shootMaterial);
    }

    public void SetBallIdle()
    {
        SetState(State.Idle, true, 1, idleMaterial);
    }

    /// <summary>
    /// A gathered ball waits still for the shot.
    /// </summary>
    public void ReadyBall()
    {
        // Velocity is cleared before simulation stops, because a rigidbody keeps its velocity
        // while not simulated and would move off with it when simulation resumes.
        rb.velocity = Vector2.zero;
        AffectPhysics = false;
    }

    private void SetState(State newState, bool physics, float gravityScale, PhysicsMaterial2D material)
    {
        state = newState;
        AffectPhysics = physics;
        rb.gravityScale = gravityScale;
        circle.sharedMaterial = material;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Compares against the outside EdgeLine's collider itself, so the wall sides and polys do
        // not count.
        if (collision.collider == Playground.edgeController.outsideEdge.edge)
        {
            Playground.BallHitOutside(this);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other == Playground.edgeController.centre)
        {
            Playground.BallHitCenter(this);
        }
    }

    [Serializable]
    public class BallData : DataObject
    {
        /// <summary>
        /// Only x and y are stored; state and physics are not saved.
        /// </summary>
        public BallData(Ball ball)
        {
            SetObject("x", ball.transform.position.x);
            SetObject("y", ball.transform.position.y);
        }

        public void Load(Ball ball)
        {
            ball.transform.position = new Vector2(GetObject<float>("x"), GetObject<float>("y"));
        }
    }
}

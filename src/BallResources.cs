/*
 * Describes one ball skin: its sprite plus trail, main and secondary tints, each white by default.
 * BallResources publishes itself as Instance on Awake; when there are several, the last one to
 * wake is used. Selected indexes balls by selectedIndex, which must be within the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BallResource
{
    public Sprite sprite;
    public Color trailColor = Color.white;
    public Color mainTint = Color.white;
    public Color secondTint = Color.white;
}

/// <summary>
/// The ball skins, and the one the player chose.
/// </summary>
public class BallResources : MonoBehaviour
{
    public static BallResources Instance { get; private set; }

    public List<BallResource> balls;
    public int selectedIndex;

    public BallResource Selected => balls[selectedIndex];

    private void Awake()
    {
        Instance = this;
    }
}

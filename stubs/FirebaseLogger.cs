// Stand-in for the analytics logger (FirebaseLogger): each event is written to the log.
using UnityEngine;

public static class FirebaseLogger
{
    public static void EndLevel() => Debug.Log("Analytics: end_level");

    public static void PostScore(int score) => Debug.Log("Analytics: post_score " + score);
}

/*
 * Exposes the most recently awakened instance through a static field and otherwise does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Prime31.ZestCore;

public class ScoreText : MonoBehaviour
{
    public static ScoreText instance;

    void Awake()
    {
        instance = this;
    }

	void Start ()
    {}
	
	void Update ()
    {}
}

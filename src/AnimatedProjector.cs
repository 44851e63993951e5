/*
 * Cycles the projector's _ShadowTex through the frames array on a timer, wrapping back to the
 * first frame after the last.
 */
using UnityEngine;

public class AnimatedProjector : MonoBehaviour
{
	public Texture2D[] frames;
	private int frameIndex;

	private Projector projector;
	public float fps = 30;
   
	// Use this for initialization
	void Start()
	{
		projector = GetComponent<Projector>();

		// Shows the first frame at once, before the first timed call.
		NextFrame();
		InvokeRepeating("NextFrame", 1 / fps, 1 / fps);
	}

	void NextFrame()
	{
		projector.material.SetTexture("_ShadowTex", frames[frameIndex]);
		frameIndex = (frameIndex + 1) % frames.Length;
	}}

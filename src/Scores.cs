/*
 * The score of the level being played, and the number that floats up where points are won.
 * ShowScore adds to total; with show set it puts a popup at the target, at the middle of the balls
 * for a combination, in the ball's colour (a blocker's points in colour 0), which rises for a
 * second and goes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scores : MonoBehaviour
{
	public static int total = 0;
	public TextMesh text;
	public Animator animator;
	private float lifeTime = 1f;

	public static void ShowScore(int scores, bool show, bool isCombination = false, FieldObject target = null, List<Ball> balls = null, bool isBlocker = false)
	{
		total += scores;
		if (!show || target == null)
		{
			return;
		}
		Vector2 point = new Vector2(target.x, target.y);
		if (isCombination && balls != null && balls.Count > 0)
		{
			point = Vector2.zero;
			foreach (Ball ball in balls)
			{
				point += new Vector2(ball.x, ball.y) / balls.Count;
			}
		}
		Scores popup = ((GameObject)Instantiate(Resources.Load("Scores"))).GetComponent<Scores>();
		popup.transform.SetParent(Globals.field.animationsContainer.transform, false);
		popup.transform.localPosition = new Vector3(point.x / 100f, -point.y / 100f, -1);
		popup.text.text = scores.ToString();
		popup.animator.SetInteger("colorId", isBlocker ? 0 : ((Ball)target).colorId);
	}

	void Update()
	{
		transform.localPosition += Vector3.up * 0.5f * Time.deltaTime;
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0)
		{
			Destroy(gameObject);
		}
	}
}

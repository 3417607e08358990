/*
 * Moves the ball each frame by accumulated velocity, with bounces that either flip horizontal
 * velocity or send vertical velocity upward, faster but capped.
 */
using UnityEngine;

public class BallPhysics : MonoBehaviour {
    public float a_y;
    public float a_x;
    public float u_y;
    public float u_x;
    public float u_x_initial;
    public float u_y_initial;
    public float upr = 1.1f;
	public void update (Transform ball) {
        u_x += a_x;
        u_y += a_y;
        ball.position = new Vector3(ball.position.x + u_x, ball.position.y + u_y, ball.position.z);
	}
    public void Knock_top()
    {
        // Example: u_y -0.1 becomes 0.11; -0.14 gives 0.154, which is capped to 0.15.
        u_y = Mathf.Abs(u_y)*upr;
        if (u_y > 0.15f) u_y = 0.15f;
    }
    public void Knock_flank()
    {
        u_x = -u_x;
    }
}

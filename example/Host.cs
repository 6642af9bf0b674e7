// The host's part: runs the engine's frames and passes the player's input, one command a line.
// Where a job needs a physics event or a device, a command gives it, as the engine would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Host
{
	/// <summary>
	/// Each Frame advances the engine by this many seconds, and Wait turns seconds into a frame
	/// count with it.
	/// </summary>
	public const float FrameTime = 0.02f;
	/// <summary>
	/// Bodies held at a set speed by the speed command. Frame sets each one's velocity again along
	/// its current forward, then drops any body that has been destroyed.
	/// </summary>
	readonly Dictionary<Rigidbody, float> _speeds = new Dictionary<Rigidbody, float>();

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static GameObject Find(string name, int index = 0)
	{
		// Only active objects are found, in the order FindObjectsOfType gives them. The index
		// skips earlier matches, so 1 gives the second object of that name, and null comes back
		// when there are too few.
		var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).Skip(index).FirstOrDefault();
		if (found == null) Console.WriteLine("(no active object named " + name + ")");
		return found;
	}

	public void Frame()
	{
		// A copy is iterated so that destroyed bodies, which test false, can be removed from the
		// dictionary inside the loop.
		foreach (var held in _speeds.ToList())
			if (held.Key) held.Key.velocity = held.Key.transform.forward * held.Value;
			else _speeds.Remove(held.Key);
		Engine.Frame(FrameTime);
	}

	public void Wait(float seconds)
	{
		// The frame count is rounded: wait 1 runs 50 frames, while wait 0.01 gives 0.5, which
		// rounds to the even 0 and runs none. The loop also stops once the game asks to quit.
		for (int i = 0; i < Math.Round(seconds / FrameTime) && !Engine.QuitRequested; i++) Frame();
	}

	public void Run(string line)
	{
		var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		Console.WriteLine("> " + line);
		// Underscores in the second word stand for spaces in object names, so click Play_Again
		// finds Play Again. A one-word command gets null.
		string name = w.Length > 1 ? w[1].Replace('_', ' ') : null;
		GameObject target;
		switch (w[0])
		{
			case "wait": Wait(F(w[1])); break;
			case "click":
				if ((target = Find(name)) != null) { target.SendMessage("OnClick"); target.SendMessage("OnMouseDown"); }
				break;
			case "press":
			case "release":
				if ((target = Find(name)) != null) target.SendMessage("OnPress", w[0] == "press");
				break;
			case "drag":
				if ((target = Find(name)) == null) break;
				// OnDrag is sent before and after the pointer moves by the given x and y, so the
				// handler sees both positions: drag Wheel 30 0 moves the pointer 30 to the right
				// between the two.
				target.SendMessage("OnDrag");
				Input.mousePosition += new Vector3(F(w[2]), F(w[3]), 0);
				target.SendMessage("OnDrag");
				break;
			case "touch":
				Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0);
				Input.Touch(true);
				Frame();
				break;
			case "untouch": Input.Touch(false); Frame(); break;
			case "back": Input.PressKey(KeyCode.Escape); Frame(); break;
			case "tilt": Input.acceleration = new Vector3(F(w[1]), 0, 0); break;
			case "speed":
				// Here the speed comes first: speed 10 Blue 1 holds the second active Blue at 10.
				// With no name, the player's car is used.
				target = w.Length > 2 ? Find(w[2].Replace('_', ' '), w.Length > 3 ? int.Parse(w[3]) : 0) : PlayerCar.Instance.gameObject;
				if (target != null)
				{
					var body = target.GetComponent<Rigidbody>();
					body.velocity = target.transform.forward * (_speeds[body] = F(w[1]));
				}
				break;
			case "slip":
				foreach (var wheel in PlayerCar.Instance.wheels) wheel.ACollider.sidewaysSlip = F(w[1]);
				break;
			case "enter":
				var car = w.Length > 2 ? Find(w[2], w.Length > 3 ? int.Parse(w[3]) : 0) : PlayerCar.Instance.gameObject;
				if ((target = Find(name)) != null && car != null)
				{
					// Both sides of the contact are played. The trigger gets enter and then stay
					// with the car body's collider, then the car gets enter with the trigger's
					// collider.
					target.SendMessage("OnTriggerEnter", car.GetComponent<Car>().Body.GetComponent<Collider>());
					target.SendMessage("OnTriggerStay", car.GetComponent<Car>().Body.GetComponent<Collider>());
					car.SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
				}
				break;
			case "hit":
				// With no name, the active AI car nearest the player's car is hit. With a name,
				// the third word picks among objects of that name.
				target = name != null ? Find(name, w.Length > 2 ? int.Parse(w[2]) : 0) : UnityEngine.Object.FindObjectsOfType<AICar>()
					.OrderBy(c => Vector3.Distance(c.transform.position, PlayerCar.Instance.transform.position)).Select(c => c.gameObject).FirstOrDefault();
				if (target != null)
					PlayerCar.Instance.gameObject.SendMessage("OnCollisionEnter", new Collision
					{
						gameObject = target,
						rigidbody = target.GetComponent<Rigidbody>(),
						contacts = new[] { new ContactPoint { point = target.transform.position } }
					});
				break;
			case "shows":
				if (Find(name) != null) Console.WriteLine("  " + name + " shows");
				break;
			case "labels":
				foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)))
					Console.WriteLine("  [" + label.name + "] " + label.text.Replace("\n", " | "));
				break;
			default: Console.WriteLine("(unknown command)"); break;
		}
	}
}

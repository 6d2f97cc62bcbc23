// Replacement for the iTween plugin (outside code that no registry serves), written from its callers: scale, audio,
// move and rotate tweens that run on game time; a new tween of the same kind on an object replaces the running one.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind;
	string easeType;
	bool pingPong;
	float delay, time, elapsed;
	Vector3 from, change;
	float pitch;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Vector3 start = target.transform.localScale;
		Launch(target, "scale", start, new Vector3(scale.x - start.x, scale.y - start.y, scale.z - start.z), time, null);
	}

	public static void AudioTo(GameObject target, float volume, float pitch, float time)
	{
		AudioSource source = target.GetComponent<AudioSource>();
		Launch(target, "audio", new Vector3(source.volume, 0, 0), new Vector3(volume - source.volume, 0, 0), time, null).pitch = pitch;
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		// The time is fixed at 1 second and only x is read, while iTween itself also reads time, y
		// and z from args.
		Launch(target, "move", target.transform.localPosition, new Vector3(Value(args, "x"), 0, 0), 1, args);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", target.transform.localEulerAngles, new Vector3(Value(args, "x") * 360, 0, 0), 1, args);
	}

	static float Value(Hashtable args, string key)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;
	}

	static iTween Launch(GameObject target, string kind, Vector3 from, Vector3 change, float time, Hashtable args)
	{
		iTween tween = target.GetComponents<iTween>().FirstOrDefault(t => t.kind == kind) ?? target.AddComponent<iTween>();
		tween.kind = kind;
		tween.from = from;
		tween.change = change;
		tween.time = time;
		tween.elapsed = 0;
		tween.delay = args == null ? 0 : Value(args, "delay");
		tween.easeType = args == null ? null : (string)args["easeType"];
		tween.pingPong = args != null && "pingPong".Equals(args["loopType"]);
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float progress = time <= 0 ? 1 : Math.Max(0, elapsed - delay) / time;
		bool done = !pingPong && progress >= 1;
		if (pingPong)
		{
			int leg = (int)Math.Floor(progress);
			progress -= leg;
			if (leg % 2 == 1)
				progress = 1 - progress;
		}
		Apply(from + change * Ease(Math.Min(progress, 1)));
		if (done)
			Destroy(this);
	}

	void Apply(Vector3 value)
	{
		if (kind == "scale")
			transform.localScale = value;
		else if (kind == "move")
			transform.localPosition = value;
		else if (kind == "rotate")
			transform.localEulerAngles = value;
		else
		{
			GetComponent<AudioSource>().volume = value.x;
			GetComponent<AudioSource>().pitch = pitch;
		}
	}

	float Ease(float t)
	{
		if (easeType == "easeInOutExpo")
		{
			if (t <= 0 || t >= 1)
				return t <= 0 ? 0 : 1;
			return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : 1 - (float)Math.Pow(2, 10 - 20 * t) / 2;
		}
		if (easeType == "easeInOutBack")
		{
			const float s = 1.70158f * 1.525f;
			float u = 2 * t;
			if (u < 1)
				return u * u * ((s + 1) * u - s) / 2;
			u -= 2;
			return (u * u * ((s + 1) * u + s) + 2) / 2;
		}
		// Any other easeType, or none, gives a linear tween here, while iTween's default ease is
		// easeOutExpo.
		return t;
	}
}

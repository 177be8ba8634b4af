// Stand-in for the iTween tweening plug-in, written from the game's calls (not the plug-in's code).
// Each tween is a component on its target, so it stops with the object and pauses while it is inactive.
// A tween changes only the axes its hash names; keys are read case-insensitively.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInBack, easeOutBack, easeOutElastic, easeInBounce }
	public enum LoopType { pingPong }

	enum Kind { Move, MoveAdd, Scale, Rotate, Shake, Fade }

	Kind kind;
	bool running;
	float time, elapsed, lastEase;
	EaseType ease;
	bool pingPong, unscaled;
	Vector3 from, to, amount;
	bool[] axes = new bool[3];

	public static Hashtable Hash (params object[] args) {
		Hashtable h = new Hashtable (StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) h[(string)args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo (GameObject target, Hashtable args) { Launch (target, Kind.Move, args); }
	public static void MoveAdd (GameObject target, Hashtable args) { Launch (target, Kind.MoveAdd, args); }
	public static void ScaleTo (GameObject target, Hashtable args) { Launch (target, Kind.Scale, args); }
	public static void RotateTo (GameObject target, Hashtable args) { Launch (target, Kind.Rotate, args); }
	public static void ShakeScale (GameObject target, Hashtable args) { Launch (target, Kind.Shake, args); }
	public static void FadeTo (GameObject target, Hashtable args) { Launch (target, Kind.Fade, args); }

	static void Launch (GameObject target, Kind kind, Hashtable args) {
		// a new tween of a kind takes over from the running one (adds keep adding)
		foreach (iTween old in target.GetComponents<iTween> ()) {
			if (old.running && old.kind == kind && kind != Kind.MoveAdd) old.Finish ();
		}
		iTween t = target.AddComponent<iTween> ();
		t.kind = kind;
		t.time = args.Contains ("time") ? Convert.ToSingle (args["time"]) : 1f;
		t.ease = args.Contains ("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
		t.pingPong = args.Contains ("looptype") && (LoopType)args["looptype"] == LoopType.pingPong;
		t.unscaled = args.Contains ("ignoretimescale") && (bool)args["ignoretimescale"];
		t.from = t.Current ();
		t.to = t.from;
		string[] names = kind == Kind.Fade ? new[] { "alpha", "", "" } : new[] { "x", "y", "z" };
		for (int i = 0; i < 3; i++) {
			t.axes[i] = args.Contains (names[i]);
			if (t.axes[i]) t.amount[i] = t.to[i] = Convert.ToSingle (args[names[i]]);
		}
		t.running = true;
	}

	Vector3 Current () {
		switch (kind) {
		case Kind.Move:
		case Kind.MoveAdd: return transform.position;
		case Kind.Rotate: return transform.rotation.eulerAngles;
		case Kind.Fade: return new Vector3 (GetAlpha (), 0, 0);
		default: return transform.localScale;
		}
	}

	void Update () {
		if (!running) {
			Destroy (this);
			return;
		}
		elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		float p = time <= 0 ? 1 : Math.Min (elapsed / time, 1);
		float e = Ease (ease, p);
		Apply (e);
		if (p < 1) return;
		if (pingPong) {
			elapsed = 0;
			lastEase = 0;
			if (kind != Kind.Shake) {
				Vector3 swap = from; from = to; to = swap;
			}
			return;
		}
		Finish ();
	}

	void Apply (float e) {
		Vector3 v = Current ();
		for (int i = 0; i < 3; i++) {
			if (!axes[i]) continue;
			switch (kind) {
			case Kind.MoveAdd: v[i] += amount[i] * (e - lastEase); break;
			case Kind.Shake: v[i] = from[i] + amount[i] * (1 - e) * UnityEngine.Random.Range (-1f, 1f); break;
			default: v[i] = from[i] + (to[i] - from[i]) * e; break;
			}
		}
		lastEase = e;
		Set (v);
	}

	void Set (Vector3 v) {
		switch (kind) {
		case Kind.Move:
		case Kind.MoveAdd: transform.position = v; break;
		case Kind.Rotate: transform.rotation = Quaternion.Euler (v.x, v.y, v.z); break;
		case Kind.Fade: SetAlpha (v.x); break;
		default: transform.localScale = v; break;
		}
	}

	void Finish () {
		if (kind == Kind.Shake) transform.localScale = from;	//揺らしたら元に戻す
		running = false;
		Destroy (this);
	}

	float GetAlpha () {
		SpriteRenderer sr = GetComponent<SpriteRenderer> ();
		if (sr != null) return sr.color.a;
		Image img = GetComponent<Image> ();
		if (img != null) return img.color.a;
		Text txt = GetComponent<Text> ();
		return txt != null ? txt.color.a : 1;
	}

	void SetAlpha (float a) {
		SpriteRenderer sr = GetComponent<SpriteRenderer> ();
		if (sr != null) sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, a);
		Image img = GetComponent<Image> ();
		if (img != null) img.color = new Color (img.color.r, img.color.g, img.color.b, a);
		Text txt = GetComponent<Text> ();
		if (txt != null) txt.color = new Color (txt.color.r, txt.color.g, txt.color.b, a);
	}

	static float Ease (EaseType type, float t) {
		const float s = 1.70158f;
		switch (type) {
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutQuad: return t * (2 - t);
		case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
		case EaseType.easeOutBack: {
			float u = t - 1;
			return u * u * ((s + 1) * u + s) + 1;
		}
		case EaseType.easeOutElastic:
			if (t <= 0 || t >= 1) return t;
			return (float)(Math.Pow (2, -10 * t) * Math.Sin ((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
		case EaseType.easeInBounce: return 1 - BounceOut (1 - t);
		default: return t;
		}
	}

	static float BounceOut (float t) {
		const float n = 7.5625f, d = 2.75f;
		if (t < 1 / d) return n * t * t;
		if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}

// Stand-in for the iTween plug-in: ValueTo, MoveTo and ColorTo run over frames as a component on the
// target, interpolating linearly (an ease type is accepted and not applied), and call their callbacks
// by name through SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutBounce,
		easeInBack
	}

	string kind;
	Hashtable args;
	float duration;
	float delay;
	float elapsed;
	bool started;
	bool stopped;
	object startValue;
	object endValue;

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
			throw new ArgumentException("iTween.Hash needs an even number of arguments");
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2)
			table.Add(args[i], args[i + 1]);
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "value");
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move");
	}

	public static void ColorTo(GameObject target, Color color, float time)
	{
		Launch(target, Hash("color", color, "time", time), "color");
	}

	// As iTween: keys lower-cased, int and double values made float; a new move or colour tween
	// replaces the one of its kind running on the target.
	static void Launch(GameObject target, Hashtable args, string kind)
	{
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry entry in args)
		{
			object value = entry.Value;
			if (value is int)
				value = (float)(int)value;
			else if (value is double)
				value = (float)(double)value;
			clean[entry.Key.ToString().ToLowerInvariant()] = value;
		}
		if (kind != "value")
		{
			foreach (iTween running in target.GetComponents<iTween>())
			{
				if (running.kind == kind && !running.stopped)
				{
					running.stopped = true;
					Destroy(running);
				}
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = clean;
		tween.duration = clean.Contains("time") ? (float)clean["time"] : 1f;
		tween.delay = clean.Contains("delay") ? (float)clean["delay"] : 0f;
	}

	void Update()
	{
		if (stopped)
			return;
		if (!started)
		{
			delay -= Time.deltaTime;
			if (delay > 0f)
				return;
			Begin();
			return;
		}
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(t);
		if (t >= 1f)
		{
			stopped = true;
			Destroy(this);
			Call("oncomplete", args["oncompleteparams"]);
		}
	}

	// Start values are taken when the tween starts, after its delay.
	void Begin()
	{
		started = true;
		if (kind == "value")
		{
			startValue = args["from"];
			endValue = args["to"];
		}
		else if (kind == "move")
		{
			startValue = transform.position;
			endValue = args["position"];
		}
		else
		{
			Renderer rend = GetComponent<Renderer>();
			startValue = rend != null ? rend.material.color : args["color"];
			endValue = args["color"];
		}
		Apply(0f);
	}

	void Apply(float t)
	{
		object value;
		if (startValue is Vector3)
			value = Vector3.Lerp((Vector3)startValue, (Vector3)endValue, t);
		else if (startValue is Vector2)
			value = Vector2.Lerp((Vector2)startValue, (Vector2)endValue, t);
		else if (startValue is Color)
			value = Color.Lerp((Color)startValue, (Color)endValue, t);
		else
			value = Mathf.Lerp((float)startValue, (float)endValue, t);

		if (kind == "value")
		{
			Call("onupdate", value);
		}
		else if (kind == "move")
		{
			transform.position = (Vector3)value;
		}
		else
		{
			Renderer rend = GetComponent<Renderer>();
			if (rend != null)
				rend.material.color = (Color)value;
		}
	}

	// The callback named by key, sent to key + "target" (default: the tweened object).
	void Call(string key, object value)
	{
		string method = args[key] as string;
		if (method == null)
			return;
		GameObject receiver = args[key + "target"] as GameObject;
		if (receiver == null)
			receiver = gameObject;
		receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
}

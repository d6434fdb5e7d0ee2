// Stands in for Unity animation: Animator (clips started by trigger, events sent by name) and legacy Animation.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Loop = 2
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		List<AnimationEvent> eventList = new List<AnimationEvent>();

		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get { return eventList.ToArray(); } }

		public void AddEvent(AnimationEvent evt)
		{
			eventList.Add(evt);
		}
	}

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
	}

	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
	}

	public class Animator : Behaviour
	{
		// The stand-in's own: the host adds clips; a clip's name is the trigger that starts it.
		public List<AnimationClip> clips = new List<AnimationClip>();

		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		AnimationClip current;
		float time;
		// Set when a clip (re)starts, so its events at time 0 are sent on the next tick.
		bool fresh;
		int starts;

		public void SetTrigger(string name)
		{
			AnimationClip clip = clips.Find(c => c.name == name);
			if (clip != null)
			{
				current = clip;
				time = 0f;
				fresh = true;
				starts++;
			}
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public AnimatorControllerParameter[] parameters
		{
			get
			{
				List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
				foreach (AnimationClip clip in clips)
				{
					list.Add(new AnimatorControllerParameter { name = clip.name });
				}
				foreach (string name in floats.Keys)
				{
					list.Add(new AnimatorControllerParameter { name = name });
				}
				foreach (string name in bools.Keys)
				{
					list.Add(new AnimatorControllerParameter { name = name });
				}
				return list.ToArray();
			}
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { length = current != null ? current.length : 0f };
		}

		// Advances the current clip, sending each event it passes; an event may start another clip.
		internal void Tick(float dt)
		{
			AnimationClip clip = current;
			int start = starts;
			if (clip == null)
			{
				return;
			}
			bool loops = clip.wrapMode == WrapMode.Loop && clip.length > 0f;
			List<AnimationEvent> events = new List<AnimationEvent>(clip.events);
			events.Sort((x, y) => x.time.CompareTo(y.time));
			float end = time + dt;
			while (true)
			{
				float stop = Mathf.Min(end, clip.length);
				foreach (AnimationEvent e in events)
				{
					if ((e.time > time || fresh && e.time == time) && e.time <= stop)
					{
						gameObject.SendMessage(e.functionName);
						if (starts != start)
						{
							return;
						}
					}
				}
				fresh = false;
				if (loops && end > clip.length)
				{
					end -= clip.length;
					time = 0f;
					fresh = true;
					continue;
				}
				time = stop;
				return;
			}
		}
	}

	public class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float length { get { return clip.length; } }
		public float time { get; set; }
		public WrapMode wrapMode { get; set; }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}
	}

	// Legacy animation: its states' time is set by the caller (as AnimationExtensions.Play does).
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationState playing;

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
		}

		public bool Play(string animation)
		{
			playing = this[animation];
			if (playing == null)
			{
				return false;
			}
			playing.time = 0f;
			return true;
		}

		// There is no pose to sample.
		public void Sample()
		{
		}
	}
}

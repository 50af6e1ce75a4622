// Stand-in for the Spine runtime (Spine, Spine.Unity): not the vendor's code; a plain reading of
// Spine's JSON export (bones, events, animation durations and event keys) and a track player
// without blending or drawing.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		private readonly List<Event> m_Events = new List<Event>();

		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; private set; }
		public float Duration { get; set; }

		/// <summary>The event keys, sorted by time.</summary>
		public List<Event> Events
		{
			get { return m_Events; }
		}
	}

	public class EventData
	{
		public string name;

		public EventData(string name)
		{
			this.name = name;
			String = string.Empty;
		}

		public string Name
		{
			get { return name; }
		}

		public int Int { get; set; }
		public float Float { get; set; }
		public string String { get; set; }
	}

	public class Event
	{
		public Event(float time, EventData data)
		{
			Time = time;
			Data = data;
			Int = data.Int;
			Float = data.Float;
			String = data.String;
		}

		public EventData Data { get; private set; }
		public float Time { get; private set; }
		public int Int { get; set; }
		public float Float { get; set; }
		public string String { get; set; }
	}

	public class BoneData
	{
		public BoneData(string name, BoneData parent)
		{
			Name = name;
			Parent = parent;
		}

		public string Name { get; private set; }
		public BoneData Parent { get; private set; }
		public float X { get; set; }
		public float Y { get; set; }
	}

	public class SkeletonData
	{
		private readonly List<BoneData> m_Bones = new List<BoneData>();
		private readonly List<EventData> m_Events = new List<EventData>();
		private readonly List<Animation> m_Animations = new List<Animation>();

		public List<BoneData> Bones { get { return m_Bones; } }

		/// <summary>The mix used when none is set for a pair: `skeleton.defaultMix` in the JSON, else 0.</summary>
		public float DefaultMix { get; set; }

		public Animation FindAnimation(string animationName)
		{
			return m_Animations.Find(a => a.Name == animationName);
		}

		public EventData FindEvent(string eventDataName)
		{
			return m_Events.Find(e => e.name == eventDataName);
		}

		public BoneData FindBone(string boneName)
		{
			return m_Bones.Find(b => b.Name == boneName);
		}

		/// <summary>
		/// Reads Spine's JSON export. An animation lasts until its last key or event time, or
		/// `"duration"` when the animation gives one (for placeholder data without keys).
		/// </summary>
		public static SkeletonData FromJson(string json)
		{
			JObject root = JObject.Parse(json);
			SkeletonData data = new SkeletonData();

			JObject skeleton = root["skeleton"] as JObject;
			if (null != skeleton && null != skeleton["defaultMix"])
			{
				data.DefaultMix = (float)skeleton["defaultMix"];
			}

			JArray bones = root["bones"] as JArray;
			if (null != bones)
			{
				foreach (JObject bone in bones)
				{
					string parentName = (string)bone["parent"];
					BoneData parent = null == parentName ? null : data.FindBone(parentName);
					BoneData boneData = new BoneData((string)bone["name"], parent);
					boneData.X = (float?)bone["x"] ?? 0;
					boneData.Y = (float?)bone["y"] ?? 0;
					data.m_Bones.Add(boneData);
				}
			}

			if (0 == data.m_Bones.Count)
			{
				data.m_Bones.Add(new BoneData("root", null));
			}

			JObject events = root["events"] as JObject;
			if (null != events)
			{
				foreach (JProperty property in events.Properties())
				{
					data.m_Events.Add(ReadEventData(property.Name, property.Value as JObject));
				}
			}

			JObject animations = root["animations"] as JObject;
			if (null != animations)
			{
				foreach (JProperty property in animations.Properties())
				{
					data.m_Animations.Add(data.ReadAnimation(property.Name, property.Value as JObject));
				}
			}

			return data;
		}

		private static EventData ReadEventData(string name, JObject values)
		{
			EventData eventData = new EventData(name);
			if (null != values)
			{
				eventData.Int = (int?)values["int"] ?? 0;
				eventData.Float = (float?)values["float"] ?? 0;
				eventData.String = (string)values["string"] ?? string.Empty;
			}

			return eventData;
		}

		private Animation ReadAnimation(string name, JObject values)
		{
			float duration = 0;
			if (null != values)
			{
				duration = MaxKeyTime(values);
			}

			Animation animation = new Animation(name, duration);
			JArray keys = null == values ? null : values["events"] as JArray;
			if (null != keys)
			{
				foreach (JObject key in keys)
				{
					string eventName = (string)key["name"];
					EventData eventData = FindEvent(eventName);
					if (null == eventData)
					{
						eventData = ReadEventData(eventName, null);
						m_Events.Add(eventData);
					}

					Event e = new Event((float?)key["time"] ?? 0, eventData);
					e.Int = (int?)key["int"] ?? e.Int;
					e.Float = (float?)key["float"] ?? e.Float;
					e.String = (string)key["string"] ?? e.String;
					animation.Events.Add(e);
				}

				animation.Events.Sort((a, b) => a.Time.CompareTo(b.Time));
			}

			if (null != values && null != values["duration"])
			{
				animation.Duration = (float)values["duration"];
			}

			return animation;
		}

		// Every timeline key (bones, slots, ik, deform, draw order, events) is an object with a time.
		private static float MaxKeyTime(JToken token)
		{
			float max = 0;
			if (token is JObject obj)
			{
				if (obj["time"] is JValue time && (time.Type == JTokenType.Float || time.Type == JTokenType.Integer))
				{
					max = (float)time;
				}

				foreach (JProperty property in obj.Properties())
				{
					max = Math.Max(max, MaxKeyTime(property.Value));
				}
			}
			else if (token is JArray array)
			{
				foreach (JToken item in array)
				{
					max = Math.Max(max, MaxKeyTime(item));
				}
			}

			return max;
		}
	}

	public class Bone
	{
		public Bone(BoneData data, Bone parent)
		{
			Data = data;
			Parent = parent;
			X = data.X;
			Y = data.Y;
		}

		public BoneData Data { get; private set; }
		public string Name { get { return Data.Name; } }
		public Bone Parent { get; private set; }
		public float X { get; set; }
		public float Y { get; set; }
		public float WorldX { get; private set; }
		public float WorldY { get; private set; }

		/// <summary>Positions only: a bone's world position is its parent's plus its own x/y.</summary>
		public void UpdateWorldTransform()
		{
			WorldX = null == Parent ? X : Parent.WorldX + X;
			WorldY = null == Parent ? Y : Parent.WorldY + Y;
		}
	}

	public class Skeleton
	{
		private readonly List<Bone> m_Bones = new List<Bone>();

		public Skeleton(SkeletonData data)
		{
			if (null == data)
			{
				throw new ArgumentNullException("data");
			}

			R = G = B = A = 1;
			foreach (BoneData boneData in data.Bones)
			{
				Bone parent = null == boneData.Parent ? null : m_Bones.Find(b => b.Data == boneData.Parent);
				m_Bones.Add(new Bone(boneData, parent));
			}

			UpdateWorldTransform();
		}

		public Bone RootBone { get { return m_Bones[0]; } }
		public float R { get; set; }
		public float G { get; set; }
		public float B { get; set; }
		public float A { get; set; }

		public Bone FindBone(string boneName)
		{
			return m_Bones.Find(b => b.Name == boneName);
		}

		public void UpdateWorldTransform()
		{
			// Parents come before their children in the export.
			foreach (Bone bone in m_Bones)
			{
				bone.UpdateWorldTransform();
			}
		}
	}

	public class AnimationStateData
	{
		public AnimationStateData(SkeletonData skeletonData)
		{
			if (null == skeletonData)
			{
				throw new ArgumentNullException("skeletonData");
			}

			SkeletonData = skeletonData;
			DefaultMix = skeletonData.DefaultMix;
		}

		public SkeletonData SkeletonData { get; private set; }
		public float DefaultMix { get; set; }

		// No mix is set for a pair of animations: every pair mixes by the default.
		public float GetMix(Animation from, Animation to)
		{
			return DefaultMix;
		}
	}

	public class TrackEntry
	{
		/// <summary>Seconds still to wait before the entry starts: from the call on an empty track, else from the previous entry's end.</summary>
		internal float m_DelayLeft;
		internal bool m_Advanced;

		internal TrackEntry(Animation animation, bool loop, float delay)
		{
			Animation = animation;
			Loop = loop;
			m_DelayLeft = delay;
			TimeScale = 1;
			EndTime = loop ? float.MaxValue : animation.Duration;
		}

		public Animation Animation { get; private set; }
		public bool Loop { get; set; }
		/// <summary>Seconds played since the entry started (after its delay).</summary>
		public float TrackTime { get; set; }
		/// <summary>Track time at which the entry ends; defaults to the duration (non-looping) or float.MaxValue (looping).</summary>
		public float EndTime { get; set; }
		public float TimeScale { get; set; }
		public TrackEntry Next { get; internal set; }
	}

	/// <summary>
	/// Plays entries on tracks. Rule: an entry ends when its TrackTime reaches EndTime (a looping one
	/// with a queued entry also at the end of its current loop); the queued entry then starts, after
	/// its delay, or the track empties.
	/// </summary>
	public class AnimationState
	{
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

		private readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

		/// <summary>
		/// Only this Event callback exists here. Spine's AnimationState also raises Start, End,
		/// Complete and similar callbacks, and this stub never raises any of them, so handlers that
		/// wait on those are never called.
		/// </summary>
		public event EventDelegate Event;

		public AnimationState(AnimationStateData data)
		{
			if (null == data)
			{
				throw new ArgumentNullException("data");
			}

			Data = data;
			TimeScale = 1;
		}

		public AnimationStateData Data { get; private set; }
		public float TimeScale { get; set; }

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex >= 0 && trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = Data.SkeletonData.FindAnimation(animationName);
			if (null == animation)
			{
				throw new ArgumentException("Animation not found: " + animationName, "animationName");
			}

			return SetAnimation(trackIndex, animation, loop);
		}

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			if (null == animation)
			{
				throw new ArgumentNullException("animation");
			}

			TrackEntry entry = new TrackEntry(animation, loop, 0);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
		{
			if (null == animation)
			{
				throw new ArgumentNullException("animation");
			}

			TrackEntry entry = new TrackEntry(animation, loop, Math.Max(0, delay));
			TrackEntry last = GetCurrent(trackIndex);
			if (null == last)
			{
				SetCurrent(trackIndex, entry);
			}
			else
			{
				while (null != last.Next)
				{
					last = last.Next;
				}

				last.Next = entry;
			}

			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex >= 0 && trackIndex < m_Tracks.Count)
			{
				m_Tracks[trackIndex] = null;
			}
		}

		private void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (m_Tracks.Count <= trackIndex)
			{
				m_Tracks.Add(null);
			}

			m_Tracks[trackIndex] = entry;
		}

		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < m_Tracks.Count; ++i)
			{
				float left = delta;
				TrackEntry entry = m_Tracks[i];
				while (null != entry && left >= 0)
				{
					float scaled = left * entry.TimeScale;
					if (entry.m_DelayLeft > 0)
					{
						if (scaled < entry.m_DelayLeft)
						{
							entry.m_DelayLeft -= scaled;
							break;
						}

						scaled -= entry.m_DelayLeft;
						entry.m_DelayLeft = 0;
					}

					float from = entry.TrackTime;
					float to = from + scaled;
					float end = EntryEnd(entry, from);
					bool ends = to >= end;
					if (ends)
					{
						to = end;
					}

					entry.TrackTime = Math.Max(from, to);
					// Event keys fire here, inside Update. Spine's AnimationState raises them
					// while applying to a skeleton instead, so the firing happens one step earlier
					// here than in the runtime.
					if (!FireEvents(i, entry, from, to) || !ends)
					{
						break;
					}

					left = entry.TimeScale > 0 ? (from + scaled - to) / entry.TimeScale : 0;
					entry = entry.Next;
					m_Tracks[i] = entry;
				}
			}
		}

		private static float EntryEnd(TrackEntry entry, float from)
		{
			float end = entry.EndTime;
			float duration = entry.Animation.Duration;
			if (entry.Loop && null != entry.Next)
			{
				float loopEnd = duration > 0 ? duration * Math.Max(1, (float)Math.Ceiling(from / duration)) : from;
				end = Math.Min(end, loopEnd);
			}

			return end;
		}

		// Fires the keys in (from, to], or [from, to] on the entry's first advance; false when a
		// handler replaced or cleared the entry.
		private bool FireEvents(int trackIndex, TrackEntry entry, float from, float to)
		{
			bool first = !entry.m_Advanced;
			entry.m_Advanced = true;
			List<Event> keys = entry.Animation.Events;
			float duration = entry.Animation.Duration;
			if (0 == keys.Count || null == Event)
			{
				return true;
			}

			int loop = 0;
			int lastLoop = 0;
			if (entry.Loop && duration > 0)
			{
				loop = first ? 0 : (int)Math.Floor(from / duration);
				lastLoop = (int)Math.Floor(to / duration);
			}

			for (; loop <= lastLoop; ++loop)
			{
				foreach (Event key in keys.ToArray())
				{
					float time = loop * duration + key.Time;
					if ((time > from || (first && time >= from)) && time <= to)
					{
						if (null != Event)
						{
							Event(this, trackIndex, key);
						}

						if (GetCurrent(trackIndex) != entry)
						{
							return false;
						}
					}
				}
			}

			return true;
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonDataAsset : UnityEngine.Object
	{
		public TextAsset skeletonJSON;
		private SkeletonData m_SkeletonData;
		private AnimationStateData m_StateData;

		public SkeletonData GetSkeletonData()
		{
			if (null == m_SkeletonData)
			{
				if (null == skeletonJSON)
				{
					Debug.LogError("SkeletonDataAsset has no skeleton JSON: " + name);
					return null;
				}

				m_SkeletonData = SkeletonData.FromJson(skeletonJSON.text);
			}

			return m_SkeletonData;
		}

		public AnimationStateData GetAnimationStateData()
		{
			if (null == m_StateData)
			{
				SkeletonData data = GetSkeletonData();
				if (null != data)
				{
					m_StateData = new AnimationStateData(data);
				}
			}

			return m_StateData;
		}
	}

	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public Skeleton skeleton;
		public bool valid;

		public void Awake()
		{
			Initialize(false);
		}

		/// <summary>Builds the skeleton from the asset; does nothing when already valid and not overwriting.</summary>
		public virtual void Initialize(bool overwrite)
		{
			if (valid && !overwrite)
			{
				return;
			}

			valid = false;
			skeleton = null;
			if (null == skeletonDataAsset)
			{
				return;
			}

			SkeletonData data = skeletonDataAsset.GetSkeletonData();
			if (null == data)
			{
				return;
			}

			skeleton = new Skeleton(data);
			valid = true;
		}
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		public AnimationState state;
		public bool loop;

		public override void Initialize(bool overwrite)
		{
			if (valid && !overwrite)
			{
				return;
			}

			state = null;
			base.Initialize(overwrite);
			if (!valid)
			{
				return;
			}

			state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
		}

		public void Update()
		{
			if (!valid)
			{
				return;
			}

			// Unlike Spine's SkeletonAnimation, nothing applies the state to the skeleton. Bones
			// keep their setup x/y, so the world positions below never follow the playing
			// animation.
			state.Update(Time.deltaTime);
			skeleton.UpdateWorldTransform();
		}
	}
}

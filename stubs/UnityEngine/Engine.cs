// Stand-in for the Unity engine: the player loop that the host drives. A frame runs Start for new
// behaviours, Update, the coroutines, LateUpdate, the GUI passes, the end-of-frame coroutines,
// then destroys what Destroy was given and loads a scene that Application.LoadLevel asked for.
// What Update or LateUpdate made gets its Start before the frame's next step, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Engine
	{
		/// Builds the named scene's objects; the host sets it.
		internal static Action<string> pSceneBuilder_;

		/// Input that the next frames see: each entry is one frame's touch, or null for none.
		private static readonly Queue<Touch?> pTouches_ = new Queue<Touch?>();
		/// A second finger's touches, frame by frame beside the first's.
		private static readonly Queue<Touch> pSecond_ = new Queue<Touch>();
		private static readonly Queue<KeyCode> pKeys_ = new Queue<KeyCode>();
		private static float fLastTapTime_ = -10f;
		private static Vector2 vLastTap_;

		internal static int iFrame_;

		/// Builds a scene: its objects are made by build, then every behaviour wakes, as a scene
		/// that Unity loads does.
		internal static void loadScene(string sName, Action build)
		{
			Scene.unload(false);
			Application.loadedLevelName = sName;
			Time.fLevelLoadTime_ = Time.fTime_;
			Scene.bLoading_ = true;
			try
			{
				build();
			}
			finally
			{
				Scene.bLoading_ = false;
			}
			wake();
			// what destroyed itself in Awake is gone before the scene's first frame
			Scene.flushDestroyed();
		}

		/// Wakes what a scene's build or a prefab's added: their fields as Unity's serializer
		/// leaves them, then Awake for each on an active object.
		internal static void wake()
		{
			foreach (MonoBehaviour b in Scene.pToAwake_.ToArray()) Scene.serializeDefaults(b, 0);
			foreach (MonoBehaviour b in Scene.pToAwake_.ToArray())
			{
				if (!b.bDestroyed_ && b.gameObject.activeInHierarchy) Scene.awake(b);
			}
		}

		/// A tap at a point of the GUI (y down): the touch begins in one frame and ends in the next.
		internal static void tap(Vector2 vGUIPoint)
		{
			Vector2 p = new Vector2(vGUIPoint.x, Screen.height - vGUIPoint.y);
			int iTaps = Time.fTime_ - fLastTapTime_ < 0.3f && (vLastTap_ - p).magnitude < 20f ? 2 : 1;
			fLastTapTime_ = Time.fTime_;
			vLastTap_ = p;
			pTouches_.Enqueue(new Touch { position = p, phase = TouchPhase.Began, tapCount = iTaps });
			pTouches_.Enqueue(new Touch { position = p, phase = TouchPhase.Ended, tapCount = iTaps });
		}

		/// A touch held at a point for some seconds, or moved from one point to another over them.
		internal static void hold(Vector2 vFrom, Vector2 vTo, float fSeconds)
		{
			Vector2 a = new Vector2(vFrom.x, Screen.height - vFrom.y), b = new Vector2(vTo.x, Screen.height - vTo.y);
			int n = Math.Max(2, (int)(fSeconds / Time.fDeltaTime_));
			Vector2 vPrev = a;
			for (int i = 0; i <= n; i++)
			{
				Vector2 p = a + (b - a) * ((float)i / n);
				TouchPhase ePhase = i == 0 ? TouchPhase.Began : i == n ? TouchPhase.Ended : (p - vPrev).sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
				pTouches_.Enqueue(new Touch { position = p, deltaPosition = p - vPrev, phase = ePhase, tapCount = 1 });
				vPrev = p;
			}
		}

		/// A finger left on the screen: each frame without other input sees it stationary there.
		private static Touch? pHeld_;

		/// Puts a finger down at a point of the GUI and keeps it there.
		internal static void press(Vector2 vGUIPoint)
		{
			Vector2 p = new Vector2(vGUIPoint.x, Screen.height - vGUIPoint.y);
			pTouches_.Enqueue(new Touch { position = p, phase = TouchPhase.Began, tapCount = 1 });
			pHeld_ = new Touch { position = p, phase = TouchPhase.Stationary, tapCount = 1 };
		}

		/// Lifts a finger left on the screen; false when there is none.
		internal static bool release()
		{
			if (!pHeld_.HasValue) return false;
			Touch t = pHeld_.Value;
			t.phase = TouchPhase.Ended;
			pTouches_.Enqueue(t);
			pHeld_ = null;
			return true;
		}

		/// Two fingers about a point of the GUI, moving from one distance apart to another over
		/// some seconds, then lifted: a pinch.
		internal static void pinch(Vector2 vCentre, float fFrom, float fTo, float fSeconds)
		{
			Vector2 c = new Vector2(vCentre.x, Screen.height - vCentre.y);
			int n = Math.Max(2, (int)(fSeconds / Time.fDeltaTime_));
			float fPrev = fFrom;
			for (int i = 0; i <= n; i++)
			{
				float d = fFrom + (fTo - fFrom) * ((float)i / n);
				TouchPhase ePhase = i == 0 ? TouchPhase.Began : i == n ? TouchPhase.Ended : TouchPhase.Moved;
				Vector2 vStep = new Vector2((d - fPrev) / 2f, 0f);
				pTouches_.Enqueue(new Touch { fingerId = 0, position = c - new Vector2(d / 2f, 0f), deltaPosition = -vStep, phase = ePhase, tapCount = 1 });
				pSecond_.Enqueue(new Touch { fingerId = 1, position = c + new Vector2(d / 2f, 0f), deltaPosition = vStep, phase = ePhase, tapCount = 1 });
				fPrev = d;
			}
		}

		internal static void key(KeyCode eKey) { pKeys_.Enqueue(eKey); }

		/// Text typed into the field that has the keyboard, in the next frame's GUI.
		internal static void type(string sText) { GUI.sTyped_ += sText; }

		internal static bool pendingInput { get { return pTouches_.Count > 0 || pKeys_.Count > 0; } }

		private static IEnumerable<MonoBehaviour> behaviours()
		{
			foreach (GameObject pObject in Scene.all())
			{
				if (pObject.bDestroyed_ || !pObject.activeInHierarchy) continue;
				foreach (Component pComponent in pObject.components())
				{
					MonoBehaviour b = pComponent as MonoBehaviour;
					if (b != null && b.enabled && !b.bDestroyed_ && !Scene.pToAwake_.Contains(b)) yield return b;
				}
			}
		}

		/// Calls a message on every live behaviour that has it (with value where it takes one).
		internal static void broadcast(string sMessage, object value)
		{
			foreach (MonoBehaviour b in behaviours())
			{
				System.Reflection.MethodInfo m = Scene.findMethod(b.GetType(), sMessage, value);
				if (m != null) Scene.invoke(b, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}

		internal static void frame()
		{
			iFrame_++;
			Input.pTouches_.Clear();
			Input.pKeysDown_.Clear();
			Input.bMouseDown_ = Input.bMouseUp_ = false;
			Touch? pTouch = pTouches_.Count > 0 ? pTouches_.Dequeue() : pHeld_;
			if (pTouch.HasValue)
			{
				Input.pTouches_.Add(pTouch.Value);
				if (pSecond_.Count > 0) Input.pTouches_.Add(pSecond_.Dequeue());
				Input.vMousePosition_ = pTouch.Value.position;
				Input.bMouseDown_ = pTouch.Value.phase == TouchPhase.Began;
				Input.bMouseUp_ = pTouch.Value.phase == TouchPhase.Ended;
			}
			if (pKeys_.Count > 0) Input.pKeysDown_.Add(pKeys_.Dequeue());

			start();
			foreach (MonoBehaviour b in behaviours()) Scene.call(b, "Update");
			start();
			stepCoroutines(false);
			foreach (MonoBehaviour b in behaviours()) Scene.call(b, "LateUpdate");
			start();
			Scene.flushDestroyed();

			if (pTouch.HasValue && pTouch.Value.phase != TouchPhase.Moved && pTouch.Value.phase != TouchPhase.Stationary)
			{
				Vector2 p = new Vector2(pTouch.Value.position.x, Screen.height - pTouch.Value.position.y);
				if (pTouch.Value.phase == TouchPhase.Began)
				{
					GUIControl c = GUI.hit(p);
					GUI.sHot_ = c == null || c.sKind_ == "Window" ? null : c.sKey_;
					GUI.sHotOwner_ = GUI.sHot_ == null ? null : GUI.owner(c.sKey_);
					GUI.cHotRect_ = c == null ? new Rect() : c.cRect_;
					if (c == null || (c.sKind_ != "TextField" && c.sKind_ != "PasswordField")) GUI.sKeyboard_ = null;
				}
				guiPass(pTouch.Value.phase == TouchPhase.Began ? EventType.MouseDown : EventType.MouseUp);
			}
			if (GUI.sTyped_.Length > 0) guiPass(EventType.KeyDown);
			guiPass(EventType.Repaint);

			stepCoroutines(true);
			Scene.flushDestroyed();

			Time.fTime_ += Time.fDeltaTime_;
			if (Application.sLevelToLoad_ != null)
			{
				string sLevel = Application.sLevelToLoad_;
				Application.sLevelToLoad_ = null;
				pSceneBuilder_(sLevel);
			}
		}

		/// Start for each behaviour woken since the last call.
		private static void start()
		{
			foreach (MonoBehaviour b in Scene.pToStart_.ToArray())
			{
				Scene.pToStart_.Remove(b);
				if (!b.bDestroyed_) Scene.call(b, "Start");
			}
		}

		private static void guiPass(EventType type)
		{
			GUI.beginPass(type);
			foreach (MonoBehaviour b in behaviours())
			{
				System.Reflection.MethodInfo m = b.GetType().GetMethod("OnGUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m == null) continue;
				GUI.beginOwner(b);
				Scene.invoke(b, m, null);
			}
			GUI.endPass();
		}

		private static void stepCoroutines(bool bEndOfFrame)
		{
			foreach (Coroutine c in Scene.pCoroutines_.ToArray())
			{
				if (c.pOwner_.bDestroyed_ || !c.pOwner_.gameObject.activeInHierarchy)
				{
					Scene.pCoroutines_.Remove(c);
					continue;
				}
				if (c.waitsForEndOfFrame() != bEndOfFrame || (!bEndOfFrame && c.iSteppedFrame_ == iFrame_)) continue;
				if (!c.step(Time.deltaTime)) Scene.pCoroutines_.Remove(c);
			}
		}
	}
}

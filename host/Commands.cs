// The start: the commands read from standard input, one a line, each followed by frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Host
{
	public sealed class Commands
	{
		private readonly TextReader pIn_;
		private readonly TextWriter pOut_;
		private const int FRAMES_PER_SECOND = 30;

		public Commands(TextReader pIn, TextWriter pOut)
		{
			pIn_ = pIn;
			pOut_ = pOut;
		}

		/// Runs the commands until quit or the end of the input; the exit code.
		public int run()
		{
			frames(1);
			string sLine;
			while ((sLine = pIn_.ReadLine()) != null)
			{
				sLine = sLine.Trim();
				if (sLine.Length == 0) continue;
				pOut_.WriteLine("> " + sLine);
				// a comment is echoed and does nothing else
				if (sLine.StartsWith("#")) continue;
				if (!sLine.StartsWith("screen") && Engine.release()) settle();
				try
				{
					if (!command(sLine) || Application.bQuit_) break;
				}
				catch (FormatException)
				{
					pOut_.WriteLine("not a number in: " + sLine);
				}
			}
			quit();
			return 0;
		}

		private bool command(string sLine)
		{
			int i = sLine.IndexOf(' ');
			string sName = i < 0 ? sLine : sLine.Substring(0, i);
			string sArgs = i < 0 ? "" : sLine.Substring(i + 1).Trim();
			string[] pArgs = sArgs.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (sName)
			{
				case "wait":
					frames((int)Math.Round(number(pArgs, 0) * FRAMES_PER_SECOND));
					break;
				case "screen":
					screen();
					break;
				case "tap":
					Engine.tap(new Vector2(number(pArgs, 0), number(pArgs, 1)));
					settle();
					break;
				case "hold":
					// the finger stays down: the next command lifts it
					Engine.press(new Vector2(number(pArgs, 0), number(pArgs, 1)));
					frames((int)Math.Round(number(pArgs, 2) * FRAMES_PER_SECOND));
					return true;
				case "drag":
					Engine.hold(new Vector2(number(pArgs, 0), number(pArgs, 1)), new Vector2(number(pArgs, 2), number(pArgs, 3)), number(pArgs, 4));
					settle();
					break;
				case "pinch":
					Engine.pinch(new Vector2(number(pArgs, 0), number(pArgs, 1)), number(pArgs, 2), number(pArgs, 3), number(pArgs, 4));
					settle();
					break;
				case "press":
					press(sArgs);
					break;
				case "type":
					// \b is the keyboard's backspace
					Engine.type(sArgs.Replace("\\b", "\b"));
					settle();
					break;
				case "key":
					if (sArgs != "escape") { pOut_.WriteLine("unknown key " + sArgs); break; }
					Engine.key(KeyCode.Escape);
					settle();
					break;
				case "pause":
				case "resume":
					Engine.broadcast("OnApplicationPause", sName == "pause");
					settle();
					break;
				case "pick":
					// the phone's gallery hands the crop activity's caller the picture chosen
					GameObject.Find("ImageCropManager").SendMessage("OnImage", System.IO.Path.GetFullPath(sArgs));
					settle();
					break;
				case "quit":
					return false;
				default:
					pOut_.WriteLine("unknown command " + sName + " (wait S, screen, tap X Y, hold X Y S, drag X1 Y1 X2 Y2 S, pinch X Y D1 D2 S, press NAME, type TEXT, key escape, pause, resume, pick FILE, quit)");
					break;
			}
			return true;
		}

		private static float number(string[] pArgs, int i)
		{
			return pArgs.Length > i ? float.Parse(pArgs[i], CultureInfo.InvariantCulture) : 0f;
		}

		private void frames(int n)
		{
			for (int i = 0; i < n && !Application.bQuit_; i++) Engine.frame();
		}

		/// Runs the frames that the queued input needs, and one more.
		private void settle()
		{
			do frames(1); while (Engine.pendingInput && !Application.bQuit_);
			frames(1);
		}

		private void quit()
		{
			Engine.broadcast("OnApplicationQuit", null);
			pOut_.Flush();
		}

		/// Taps the UIButton on the named object where it is drawn.
		private void press(string sName)
		{
			// of buttons with the same name, the one shown
			UIButton pButton = null;
			foreach (UIButton b in (UIButton[])UnityEngine.Object.FindObjectsOfType(typeof(UIButton)))
			{
				if (b.name == sName && (pButton == null || (pButton.bHidden_ && !b.bHidden_))) pButton = b;
			}
			if (pButton == null)
			{
				pOut_.WriteLine("no button " + sName);
				return;
			}
			Rect r = pButton.cCurrRect_;
			Engine.tap(new Vector2(r.x + r.width / 2f, r.y + r.height / 2f));
			settle();
		}

		/// The shown UIView that drew a button: its rect is the button's, and its name the look's
		/// when several are.
		private static string view(UIView[] pViews, GUIControl c)
		{
			string sFound = null;
			foreach (UIView v in pViews)
			{
				if (v.bHidden_ || v.cCurrRect_ != c.cRect_) continue;
				if (v.name == c.sLook_) return v.name;
				sFound = sFound ?? v.name;
			}
			return sFound;
		}

		/// Prints each control the last frame drew.
		private void screen()
		{
			UIView[] pViews = (UIView[])UnityEngine.Object.FindObjectsOfType(typeof(UIView));
			// where the tank is seen from: what the camera's moves and zoom change
			if (Camera.main != null) pOut_.WriteLine(string.Format(CultureInfo.InvariantCulture, "Camera ({0:0.0},{1:0.0},{2:0.0})", Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z));
			foreach (GUIControl c in GUI.pDrawn_)
			{
				StringBuilder b = new StringBuilder(c.sKind_);
				if (c.sKind_ == "Window") b.Append(" " + c.iWindow_);
				b.AppendFormat(CultureInfo.InvariantCulture, " ({0:0},{1:0},{2:0},{3:0})", c.cRect_.x, c.cRect_.y, c.cRect_.width, c.cRect_.height);
				if (c.sText_.Length > 0) b.Append(" \"" + c.sText_.Replace("\n", "\\n") + "\"");
				if (!string.IsNullOrEmpty(c.sLook_)) b.Append(" [" + c.sLook_ + "]");
				// drawn greyed or faded, as the game shows what cannot be used
				if ((c.cColor_.r + c.cColor_.g + c.cColor_.b) / 3f < 0.9f || c.cColor_.a < 0.9f) b.Append(" dim");
				string sView = c.sKind_ == "Button" ? view(pViews, c) : null;
				if (sView != null) b.Append(" view=" + sView);
				pOut_.WriteLine(b.ToString());
			}
		}
	}
}

// The start: builds the scenes that the code loads, in code, as their Unity scenes would hold them:
// one object per manager, named as the code finds it, with the inspector values the code needs.
using System;
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		public static void build(string sName)
		{
			switch (sName)
			{
				case "Loading": Engine.loadScene(sName, loading); break;
				case "Main": Engine.loadScene(sName, MainScene.build); break;
				default:
					Debug.Log("Host: the scene " + sName + " is not built here yet");
					Engine.loadScene(sName, () => { });
					break;
			}
		}

		private static T add<T>(string sObject) where T : Component
		{
			return new GameObject(sObject).AddComponent<T>();
		}

		private static void loading()
		{
			GameObject pLoading = new GameObject("LoadingManager");
			pLoading.AddComponent<AudioSource>();
			LoadingManager pManager = pLoading.AddComponent<LoadingManager>();
			pManager.pLoadingGUI_ = add<LoadingGUI>("LoadingGUI");
			add<LoginManager>("LoginManager");
			pManager.eProgressManager = add<ProgressManager>("ProgressManager");
			add<PluginManager>("PluginManager");
			// the play log goes to the host of the data server, which is a setting, not to the
			// address the code names
			add<J9LogManager>("J9LogManager").sLogURL_ = new Uri(new Uri(LoadingManager.sDataServerURL_), "/j9adpop/procAppLog.aspx").ToString();
			add<DataManager>("DataManager");
			add<XMLManager>("XMLManager");
			add<AdManager>("AdManager");
		}
	}
}

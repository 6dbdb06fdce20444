// The start: the prefabs the code loads with Resources.Load, built as their Unity prefabs would hold
// them: the components and named children the code gets from them, a box collider where a tap must
// find them, blank materials named as the code looks for them.
using System;
using UnityEngine;

namespace Host
{
	public static class Prefabs
	{
		/// The prefab of a Resources path, or null when the project has none there.
		public static GameObject build(string sPath)
		{
			string[] p = sPath.Split('/');
			string sName = p[p.Length - 1];
			if (sPath.StartsWith("Fish/Eye/") || sPath.StartsWith("Acc/")) return part(sName);
			if (p[0] == "Fish" && p.Length == 2) return fish(sName);
			if (p[0] == "Deco" && p.Length == 2) return deco<Deco>(sName, "plant/1");
			if (p[0] == "Coral" && p.Length == 2) return deco<Deco>(sName, "plant");
			if (p[0] == "Etc" && p.Length == 2) return sName.Contains("Aroma") ? deco<Aroma>(sName, "deco") : deco<Deco>(sName, "deco");
			if (sPath == "Food/FoodObj") return food();
			if (sPath == "Breed/kiss_particle") return new GameObject("kiss_particle");
			if (sPath == "Host/FoodBtn") return foodButton();
			if (sPath == "Friend Main Object") return social();
			return null;
		}

		private static GameObject path(GameObject pRoot, string sPath)
		{
			GameObject pCurrent = pRoot;
			foreach (string sName in sPath.Split('/'))
			{
				Transform t = pCurrent.transform.Find(sName);
				if (t == null)
				{
					GameObject pNew = new GameObject(sName);
					pNew.transform.parent = pCurrent.transform;
					t = pNew.transform;
				}
				pCurrent = t.gameObject;
			}
			return pCurrent;
		}

		private static Material material(string sName)
		{
			Material m = new Material();
			m.name = sName;
			return m;
		}

		/// A fish: its body's bones with the eye, mouth and accessory joints FishLook attaches to,
		/// a mesh whose materials are named after the body, and its swimming animation.
		private static GameObject fish(string sBody)
		{
			GameObject pFish = new GameObject(sBody);
			pFish.tag = "Fish";
			pFish.AddComponent<Collider>().size = new Vector3(3f, 2f, 2f);
			pFish.AddComponent<FishStat>();
			pFish.AddComponent<FishMove>();
			pFish.AddComponent<FishLook>();
			string sHead = sBody + "/main1/head1/head2/";
			path(pFish, sHead + "eyeLconnect/eyeL");
			path(pFish, sHead + "eyeRconnect/eyeR");
			path(pFish, sHead + "mouth2/mouth2end");
			path(pFish, sHead + "acc_eyeconnect/acc_eye");
			path(pFish, sHead + "acc_headconnect/acc_head");
			GameObject pMesh = path(pFish, sBody + "/mesh");
			pMesh.AddComponent<MeshRenderer>().materials = new Material[] { material(sBody + "_body"), material(sBody + "_gill") };
			path(pFish, sBody).AddComponent<Animation>();
			return pFish;
		}

		/// An eye or an accessory: a mesh to be attached to a joint.
		private static GameObject part(string sName)
		{
			GameObject pPart = new GameObject(sName);
			pPart.AddComponent<MeshRenderer>().materials = new Material[] { material(sName) };
			return pPart;
		}

		/// A decoration: the Deco behaviour on the root and the mesh child that Deco.init looks up.
		private static GameObject deco<T>(string sModel, string sMesh) where T : Deco
		{
			GameObject pDeco = new GameObject(sModel);
			pDeco.tag = "Deco";
			pDeco.AddComponent<Collider>().size = new Vector3(4f, 4f, 2f);
			pDeco.AddComponent<T>();
			path(pDeco, sMesh).AddComponent<MeshRenderer>().materials = new Material[] { material(sModel) };
			return pDeco;
		}

		private static GameObject food()
		{
			GameObject pFood = new GameObject("FoodObj");
			pFood.AddComponent<MeshRenderer>().materials = new Material[] { material("food") };
			return pFood;
		}

		/// FoodManager's model: the food button it copies for each food.
		private static GameObject foodButton()
		{
			GameObject pButton = new GameObject("FoodBtn");
			FoodBtn b = pButton.AddComponent<FoodBtn>();
			b.pStyle_ = new GUIStyle();
			b.iAnchor_ = Anchor.eUL;
			return pButton;
		}

		/// The social screen: its scene, its friend list and the requests they make.
		private static GameObject social()
		{
			GameObject pSocial = new GameObject("Friend Main Object");
			pSocial.AddComponent<Social_RequestManager>();
			pSocial.AddComponent<SocialScene>();
			pSocial.AddComponent<FriendListUI>();
			pSocial.AddComponent<KakaoPlugin>();
			return pSocial;
		}
	}
}

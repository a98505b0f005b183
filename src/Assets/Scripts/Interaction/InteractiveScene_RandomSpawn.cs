/*
 * Moves this image to a randomly chosen spawn location: it is reparented under that location's
 * image and placed at one of the location's stored positions. Half a second later it re-runs Awake
 * on the child Interaction_ForGamepad.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractiveScene_RandomSpawn : MonoBehaviour {

	public SpawnLocation[] _spawnClass;

	public void DoEvent(){
		// The int Range excludes its upper bound, so every index is valid. An empty array throws
		// an exception.
		int index = Random.Range(0, _spawnClass.Length);
		transform.SetParent(_spawnClass[index]._img.transform, false);
		GetComponent<Image>().rectTransform.localPosition = _spawnClass[index].TeleportPosition();
		GetComponent<Image>().rectTransform.localScale = new Vector3(1.25f, 1f, 1f);
		// Invoke uses the method's name as a string, so it must match CheckTHing exactly.
		Invoke("CheckTHing", 0.5f);
		Debug.Log("spawned at: " + _spawnClass[index]._img.name);
	}

	void CheckTHing(){
		GetComponentInChildren<Interaction_ForGamepad>().Awake();
	}

	[System.Serializable]
	public class SpawnLocation{
		public Image _img;
		public Vector3[] _teleportAt;

		public Vector3 TeleportPosition(){
			return _teleportAt[Random.Range(0, _teleportAt.Length)];
		}
	}
}

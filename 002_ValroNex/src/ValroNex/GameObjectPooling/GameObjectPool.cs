/*
 * Keeps inactive GameObject instances keyed by string for reuse, and rebuilds all of its state for
 * every active scene. On a scene change it recreates a root object, clears its tables, registers
 * that scene's pool records and pre-creates their initial instances under per-key containers. Get
 * reuses an idle instance or instantiates one, activates it, resets its transform to the prefab's
 * and notifies its PooledObject components; Put reverses this. Every path shares the objects
 * table, keyed by instance ID with an isStored flag, and the per-key ID sets.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.GameObjectPooling;
using ValroNex.SceneLoading;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ValroNex.GameObjectPooling {
	[InjectableObject(InjectableScope.CrossSceneSingleton)]
	public class GameObjectPool : IDependent {


		public event Action<string> Initialized = scene => { };

		[Dependency] protected GameObjectPoolParameters parameters;
		[Dependency] protected Core core;
		[Dependency] protected SceneLoader sceneLoader;

		private Transform root;
		private bool isInitialized;
		private GameObjectPoolSceneParameters currentSceneParameters;

		private readonly Dictionary<string, PoolRecord> poolRecords = new Dictionary<string, PoolRecord>();
		private readonly Dictionary<string, Transform> containers = new Dictionary<string, Transform>();
		private readonly Dictionary<int, ObjectInfo> objects = new Dictionary<int, ObjectInfo>();
		private readonly Dictionary<string, HashSet<int>> objectsByType = new Dictionary<string, HashSet<int>>();

		public void OnInjected() {
			// Runs once for the scene already active at injection, then again on every later
			// active-scene change.
			SceneManager.activeSceneChanged += (a, b) => OnSceneLoaded(b.name);
			OnSceneLoaded(SceneManager.GetActiveScene().name);
			core.onStop += OnCoreStop;
		}

		private void OnCoreStop() {
			core.onStop -= OnCoreStop;

			if (root != null) {
				// DestroyImmediate removes the root, and every pooled instance still parented
				// under it, at once rather than at frame end.
				GameObject.DestroyImmediate(root.gameObject);
			}
		}

		private void OnSceneLoaded(string sceneName) {
			currentSceneParameters = parameters.GetParametersForScene(sceneName);
			// Clearing the flag forces Initialize to rebuild even though it already ran for the
			// previous scene.
			isInitialized = false;
			Initialize();
			Initialized(sceneName);
		}

		private void Initialize() {
			if (isInitialized) {
				return;
			}
			isInitialized = true;

			// The root must exist before RegisterFromParameters, because the containers are
			// parented to it. Instances already handed out were unparented in Get, so they outlive
			// the old root but drop out of the cleared tables; a later Put on them only
			// deactivates them.
			CreateRoot();
			containers.Clear();
			poolRecords.Clear();
			objects.Clear();
			objectsByType.Clear();
			RegisterFromParameters();
		}

		private void CreateRoot() {
			if (root != null) {
				BaseMonoBehaviour.Destroy(root.gameObject);
			}

			GameObject rootObject = new GameObject();
			rootObject.name = "[OBJECT_POOL]";
			root = rootObject.transform;
		}

		private void RegisterFromParameters() {
			if (currentSceneParameters == null) {
				return;
			}

			// Keys must be unique within one scene's list, since CreateContainer adds to a
			// dictionary that throws on a repeated key. For example, initialNumber 3 leaves three
			// inactive, stored instances under key_container.
			foreach (PoolRecord poolRecord in currentSceneParameters.Objects) {
				RegisterPoolRecord(poolRecord);
			    CreateContainer(poolRecord.key);
				for (int i = 0; i < poolRecord.initialNumber; i++) {
                    Instantiate(poolRecord.key);
				}
			}
		}

		private void RegisterPoolRecord(PoolRecord poolRecord) {
			// An existing key has its record, and so its prefab, replaced while keeping its
			// instance set, so instances made from the old prefab are still handed out.
			if (poolRecords.ContainsKey(poolRecord.key)) {
				poolRecords[poolRecord.key] = poolRecord;
			}
			else {
				poolRecords.Add(poolRecord.key, poolRecord);
				objectsByType.Add(poolRecord.key, new HashSet<int>());
			}
		}

		private void CreateContainer(string key) {
			Transform container = BaseMonoBehaviour.InstantiateContainer(root, key + "_container");
			containers.Add(key, container);
		}


		public GameObject Get(string key) {
			if (!isInitialized) {
				Initialize();
			}

			Check.True(poolRecords.ContainsKey(key), "There are no registered objects with key {0} in object pool!", key);

			GameObject gameObject = GetStoredOrInstantiate(key);
			// Instances from either source are marked in use here, so GetStoredObject skips them
			// until Put.
			objects[gameObject.GetInstanceID()].isStored = false;

			return gameObject;
		}

		public T Get<T>(string key) {
			return Get(key).GetComponent<T>();
		}
		
		public GameObject Get(string key, Transform parent) {
			var gameObject = Get(key);
			// Passing false keeps the local position, rotation and scale just copied from the
			// prefab, now relative to parent.
			gameObject.transform.SetParent(parent, false);
			return gameObject;
		}

		public T Get<T>(string key, Transform parent) {
			return Get(key, parent).GetComponent<T>();
		}

		public GameObject Get(string key, GameObject prefab, Transform parent) {
			if (!isInitialized) {
				Initialize();
			}
			
			// Registers or replaces the record but creates no container, so these instances fall
			// back to the root in PutIntoContainer.
			RegisterPoolRecord(new PoolRecord(key, prefab));
			return Get(key, parent);
		}
	    
	    public T Get<T>(string key, GameObject prefab, Transform parent) {
	        GameObject instance = Get(key, prefab, parent);
	        return instance.GetComponent<T>();
	    }

		private GameObject GetStoredOrInstantiate(string key) {
			GameObject instance = GetStoredObject(key);
			if (instance == null) {
				instance = Instantiate(key);
			}

			PrepareObject(instance, poolRecords[key].prefab);
			
			return instance;
		}

		private GameObject GetStoredObject(string key) {
			foreach (int instanceId in objectsByType[key]) {
				if (objects[instanceId].isStored) {
					return objects[instanceId].gameObject;
				}
			}

			return null;
		}

		private GameObject Instantiate(string key) {
			Check.True(poolRecords.ContainsKey(key), "There are no registered objects with key {0} in object pool!", key);

			// New instances start inactive and counted as stored; Get flips the flag when it hands
			// one out.
			GameObject instance = GameObject.Instantiate(poolRecords[key].prefab, Vector3.zero, Quaternion.identity);
			PutIntoContainer(instance, key);
			instance.name = key;
		    
			instance.SetActive(false);

			int instanceId = instance.GetInstanceID();
			var objectInfo = new ObjectInfo {isStored = true, key = key, gameObject = instance};
			objects.Add(instanceId, objectInfo);
			objectsByType[key].Add(instanceId);

			return instance;
		}

		public void CreateAndPutIntoPool(string key, GameObject prefab) {
			// A known key is left untouched even if prefab differs, and only one instance is
			// created.
			if (!poolRecords.ContainsKey(key)) {
				RegisterPoolRecord(new PoolRecord(key, prefab));
                CreateContainer(key);
                Instantiate(key);
            }
		}

		private void PrepareObject(GameObject gameObject, GameObject prefab) {
			// Activation happens before OnGetFromObjectPool runs; the true argument in
			// ResetPoolingObject also reaches children that stay inactive.
			gameObject.SetActive(true);
			ResetInstanceTransform(gameObject, prefab);
			ResetPoolingObject(gameObject);
		}

		private static void ResetInstanceTransform(GameObject gameObject, GameObject prefab) {
			var transform = gameObject.transform;
			transform.SetParent(null);

			var rectTransform = gameObject.GetComponent<RectTransform>();
			if (rectTransform != null) {
				var prefabRectTransform = prefab.GetComponent<RectTransform>();
				rectTransform.localPosition = prefabRectTransform.localPosition;
				rectTransform.anchoredPosition = prefabRectTransform.anchoredPosition;
				rectTransform.localEulerAngles = prefabRectTransform.localEulerAngles;
				rectTransform.localScale = prefabRectTransform.localScale;
			}
			else {
				Transform prefabTransform = prefab.transform;
				transform.localScale = prefabTransform.localScale;
				transform.localEulerAngles = prefabTransform.localEulerAngles;
				transform.localPosition = prefabTransform.localPosition;
			}
		}

		private void ResetPoolingObject(GameObject gameObject) {
			PooledObject[] pooledObjects = gameObject.GetComponentsInChildren<PooledObject>(true);
			foreach (PooledObject pooledObject in pooledObjects) {
				pooledObject.OnGetFromObjectPool();
			}
		}
		
		public void Put(GameObject gameObject) {
			// Untracked objects, including those handed out before the last rebuild, are only
			// deactivated; tracked ones are marked stored and notified before being reparented and
			// deactivated.
			if (objects.ContainsKey(gameObject.GetInstanceID())) {
				NotifyObjectIsStored(gameObject);
				PutIntoContainer(gameObject);
			}

			gameObject.SetActive(false);
		}

		private void NotifyObjectIsStored(GameObject gameObject) {
			objects[gameObject.GetInstanceID()].isStored = true;
			var pooledObjects = gameObject.GetComponentsInChildren<PooledObject>(true);
			foreach (var pooledObject in pooledObjects) {
				pooledObject.OnPutIntoObjectPool();
			}
		}

		private void PutIntoContainer(GameObject gameObject, string key = null) {
			if (key == null) {
				key = objects[gameObject.GetInstanceID()].key;
			}

			if (containers.ContainsKey(key)) {
				gameObject.transform.SetParent(containers[key], false);
			}
			else {
				gameObject.transform.SetParent(root, false);	
			}
		}

		public bool HasInstance(string key) {
			// Unknown keys return false instead of throwing; true means an idle instance exists,
			// not merely a registered key.
			if (!objectsByType.ContainsKey(key)) {
				return false;
			}

			foreach (int instanceId in objectsByType[key]) {
				if (objects[instanceId].isStored) {
					return true;
				}
			}

			return false;
		}
	}

	[Serializable]
	public class PoolRecord {

		public string key;
		public GameObject prefab;
		/// <summary>
		/// The constructor leaves this at 0, so records registered at runtime pre-create nothing;
		/// serialized records carry their own count.
		/// </summary>
		public int initialNumber;
		
		public PoolRecord(string key, GameObject prefab) {
			this.key = key;
			this.prefab = prefab;
		}
	}

	[Serializable]
	class ObjectInfo {

		public string key;
		public bool isStored;
		public GameObject gameObject;
	}

}

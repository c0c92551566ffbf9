// The host side of the Unity engine stand-in: what Unity's player loop, scene loader and serializer do.
// Public members are the host's (the start in example/ and the tests); the game never calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const int DontDestroyOnLoadHandle = -1;
        internal const int AssetSceneHandle = -2;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<(string path, Object asset)> resources = new List<(string, Object)>();
        internal static Scene activeScene = new Scene { handle = 1, name = "" };
        internal static string pendingScene;

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<MonoBehaviour> pendingActivation = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messageCache =
            new Dictionary<(Type, string, int), MethodInfo>();
        private static int deferDepth;
        private static int lastSceneHandle = 1;
        private static float fixedAccumulator;

        internal static int ActiveSceneHandle => activeScene.handle;

        /// <summary>Host: exceptions thrown by game code during messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Host: registers a scene builder under its name (Unity's build settings).</summary>
        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>Host: makes an asset available to Resources.LoadAll.</summary>
        public static void RegisterResource(string path, Object asset) => resources.Add((path, asset));

        /// <summary>Host: builds a prefab asset; it gets no messages and is not part of any scene.</summary>
        public static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            deferDepth++;
            var root = new GameObject(name) { sceneHandle = AssetSceneHandle };
            try
            {
                build(root);
            }
            finally
            {
                EndDefer();
            }

            return root;
        }

        /// <summary>Host: one frame of Unity's player loop.</summary>
        public static void Step(float unscaledDeltaTime)
        {
            Time.unscaledDeltaTime = unscaledDeltaTime;
            Time.frameDeltaTime = unscaledDeltaTime * Time.timeScale;
            Time.unscaledTime += unscaledDeltaTime;
            Time.time += Time.frameDeltaTime;
            Input.HostBeginFrame();
            Rewired.ReInput.HostBeginFrame();

            RunStarts();
            fixedAccumulator += Time.frameDeltaTime;
            // At most 20 fixed steps run in one frame, and the leftover backlog is then cut to a
            // single step; Unity instead bounds the catch-up through Time.maximumDeltaTime.
            for (var steps = 0; fixedAccumulator >= Time.fixedDeltaTime && steps < 20; steps++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Broadcast("FixedUpdate");
                    Physics2D.HostSimulate(Time.fixedDeltaTime);
                    UltimateReplay.ReplayManager.HostFixedStep();
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }

            fixedAccumulator = Math.Min(fixedAccumulator, Time.fixedDeltaTime);
            RunStarts();
            Broadcast("Update");
            RunCoroutines(false);
            DG.Tweening.DOTween.HostUpdate(Time.deltaTime, unscaledDeltaTime);
            UltimateReplay.ReplayManager.HostUpdate(Time.deltaTime);
            Animator.HostUpdateAll(Time.deltaTime);
            Broadcast("LateUpdate");
            GUI.HostDrawn.Clear();
            // OnGUI gets one call per frame here, while Unity calls it at least twice a frame, for
            // the layout and repaint events, and again for each input event.
            Broadcast("OnGUI");
            RunCoroutines(true);
            ProcessDestroyQueue();
            if (pendingScene != null)
            {
                LoadPendingScene();
            }

            Time.frameCount++;
        }

        /// <summary>Host: the player window gained or lost focus.</summary>
        public static void ApplicationFocus(bool focus)
        {
            foreach (var behaviour in behaviours.Where(b => b.onEnabled).ToList())
            {
                SendMessage(behaviour, "OnApplicationFocus", focus);
            }
        }

        /// <summary>Host: ends every object (with OnDisable/OnDestroy) and clears the engine and the stand-ins' state.</summary>
        public static void Reset()
        {
            foreach (var gameObject in gameObjects.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(gameObject);
            }

            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingActivation.Clear();
            sceneBuilders.Clear();
            resources.Clear();
            Exceptions.Clear();
            pendingScene = null;
            deferDepth = 0;
            fixedAccumulator = 0f;
            activeScene = new Scene { handle = ++lastSceneHandle, name = "" };
            Time.Reset();
            Input.HostReset();
            Rewired.ReInput.HostReset();
            Physics2D.HostReset();
            DG.Tweening.DOTween.HostReset();
            UltimateReplay.ReplayManager.HostReset();
        }

        internal static void Register(GameObject gameObject) => gameObjects.Add(gameObject);

        internal static Component Attach(GameObject gameObject, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObjectField = gameObject;
            gameObject.components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
                if (deferDepth > 0)
                {
                    pendingActivation.Add(behaviour);
                }
                else if (gameObject.activeInHierarchy)
                {
                    Activate(behaviour);
                }
            }

            return component;
        }

        private static void Activate(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }

            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }

            if (behaviour.enabled && !behaviour.onEnabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.onEnabled = true;
                Call(behaviour, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour behaviour)
        {
            if (behaviour.onEnabled)
            {
                behaviour.onEnabled = false;
                Call(behaviour, "OnDisable");
            }
        }

        private static void EndDefer()
        {
            if (--deferDepth > 0)
            {
                return;
            }

            var pending = pendingActivation.ToList();
            pendingActivation.Clear();
            foreach (var behaviour in pending)
            {
                Activate(behaviour);
            }
        }

        internal static void ActivationChanged(GameObject gameObject, bool nowActive)
        {
            var affected = new List<MonoBehaviour>();
            CollectAffected(gameObject, affected);
            foreach (var behaviour in affected)
            {
                if (!nowActive)
                {
                    Deactivate(behaviour);
                    StopCoroutines(behaviour);
                }
                else if (deferDepth > 0)
                {
                    pendingActivation.Add(behaviour);
                }
                else
                {
                    Activate(behaviour);
                }
            }
        }

        private static void CollectAffected(GameObject gameObject, List<MonoBehaviour> affected)
        {
            affected.AddRange(gameObject.components.OfType<MonoBehaviour>());
            foreach (var child in gameObject.transform.children.Where(c => c.gameObject.activeSelf).ToList())
            {
                CollectAffected(child.gameObject, affected);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is not MonoBehaviour monoBehaviour || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }

            if (!behaviour.enabled)
            {
                Deactivate(monoBehaviour);
            }
            else if (deferDepth > 0)
            {
                pendingActivation.Add(monoBehaviour);
            }
            else
            {
                Activate(monoBehaviour);
            }
        }

        // Messages are found by name on the most derived declaration, whatever its visibility.
        private static MethodInfo FindMessage(Type type, string name, int maxParameters)
        {
            if (messageCache.TryGetValue((type, name, maxParameters), out var cached))
            {
                return cached;
            }

            MethodInfo found = null;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= maxParameters)
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            }

            return messageCache[(type, name, maxParameters)] = found;
        }

        private static void Call(MonoBehaviour behaviour, string message) => SendMessage(behaviour, message, null);

        internal static void SendMessage(MonoBehaviour behaviour, string methodName, object value)
        {
            var method = FindMessage(behaviour.GetType(), methodName, value == null ? 0 : 1);
            if (method == null)
            {
                return;
            }

            try
            {
                var result = method.Invoke(behaviour, method.GetParameters().Length == 1 ? new[] { value } : null);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        private static void LogException(Exception exception)
        {
            Exceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }

        private static void RunStarts()
        {
            foreach (var behaviour in behaviours.Where(b => b.onEnabled && !b.started).ToList())
            {
                if (behaviour.onEnabled && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var behaviour in behaviours.Where(b => b.started).ToList())
            {
                if (behaviour.onEnabled && !behaviour.destroyed)
                {
                    Call(behaviour, message);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }

            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.done = true;
            }
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in coroutines.Where(c => c.owner == (object)owner))
            {
                coroutine.done = true;
            }
        }

        private static void Advance(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                var top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    coroutine.done = true;
                    return;
                }

                if (!moved)
                {
                    coroutine.stack.Pop();
                    coroutine.done = coroutine.stack.Count == 0;
                    continue;
                }

                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }

                coroutine.waitingFor = top.Current;
                coroutine.yieldFrame = Time.frameCount;
                if (top.Current is WaitForSeconds wait)
                {
                    coroutine.resumeTime = Time.time + wait.seconds;
                }

                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.done || coroutine.owner.destroyed)
                {
                    coroutine.done = true;
                    continue;
                }

                var wait = coroutine.waitingFor;
                var ready = endOfFrame
                    ? wait is WaitForEndOfFrame
                    : wait is not WaitForEndOfFrame && coroutine.yieldFrame < Time.frameCount &&
                      (wait is not WaitForSeconds || Time.time >= coroutine.resumeTime) &&
                      (wait is not Coroutine other || other.done);
                if (ready)
                {
                    Advance(coroutine);
                }
            }

            coroutines.RemoveAll(c => c.done);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                var queued = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var obj in queued.Where(o => !o.destroyed))
                {
                    DestroyNow(obj);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                var affected = new List<Component>();
                CollectComponents(gameObject, affected);
                foreach (var behaviour in affected.OfType<MonoBehaviour>())
                {
                    Deactivate(behaviour);
                }

                foreach (var component in affected)
                {
                    DestroyComponent(component);
                }

                gameObject.transform.parent?.children.Remove(gameObject.transform);
                RemoveGameObjects(gameObject);
            }
            else if (obj is Component component && !(component is Transform))
            {
                if (component is MonoBehaviour behaviour)
                {
                    Deactivate(behaviour);
                }

                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void CollectComponents(GameObject gameObject, List<Component> affected)
        {
            affected.AddRange(gameObject.components);
            foreach (var child in gameObject.transform.children.ToList())
            {
                CollectComponents(child.gameObject, affected);
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                StopCoroutines(behaviour);
                if (behaviour.awoken)
                {
                    Call(behaviour, "OnDestroy");
                }

                behaviours.Remove(behaviour);
            }

            component.destroyed = true;
        }

        private static void RemoveGameObjects(GameObject gameObject)
        {
            gameObject.destroyed = true;
            gameObjects.Remove(gameObject);
            foreach (var child in gameObject.transform.children)
            {
                RemoveGameObjects(child.gameObject);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (gameObject == null)
            {
                return;
            }

            // Any object, root or child, gets the handle here without a warning, whereas Unity
            // honours only root objects and warns for others; scene loading below also looks only
            // at roots, so a marked child still goes with its root.
            gameObject.sceneHandle = DontDestroyOnLoadHandle;
        }

        private static void LoadPendingScene()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var root in gameObjects.Where(g => g.transform.parent == null && g.sceneHandle == activeScene.handle).ToList())
            {
                DestroyNow(root);
            }

            activeScene = new Scene { handle = ++lastSceneHandle, name = name };
            deferDepth++;
            try
            {
                // A name with no registered builder throws KeyNotFoundException here, at the end
                // of the frame and after the old scene's roots are already gone; Unity instead
                // logs that the scene is not in the build settings.
                sceneBuilders[name]();
            }
            finally
            {
                EndDefer();
            }
        }

        internal static T[] FindObjectsOfType<T>() where T : Object
        {
            var active = gameObjects.Where(g => g.activeInHierarchy);
            return typeof(T) == typeof(GameObject)
                ? active.OfType<T>().ToArray()
                : active.SelectMany(g => g.components).OfType<T>().ToArray();
        }

        // Instantiate: Unity copies what it serializes and nothing else.
        internal static T Clone<T>(T original, Transform parent, (Vector3 position, Quaternion rotation)? pose)
            where T : Object
        {
            var sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            var map = new Dictionary<Object, Object>();
            deferDepth++;
            try
            {
                var copy = CloneHierarchy(sourceObject, map);
                copy.name = sourceObject.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }

                copy.sceneHandle = activeScene.handle;
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }

                if (pose.HasValue)
                {
                    copy.transform.position = pose.Value.position;
                    copy.transform.rotation = pose.Value.rotation;
                }
            }
            finally
            {
                EndDefer();
            }

            return (T)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                layer = source.layer,
                tag = source.tag
            };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform sourceRect && copy.transform is RectTransform copyRect)
            {
                copyRect.anchorMin = sourceRect.anchorMin;
                copyRect.anchorMax = sourceRect.anchorMax;
                copyRect.pivot = sourceRect.pivot;
                copyRect.sizeDelta = sourceRect.sizeDelta;
            }

            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var cloned = Attach(copy, component.GetType());
                if (cloned is Behaviour behaviour)
                {
                    behaviour.enabled = ((Behaviour)component).enabled;
                }

                map[component] = cloned;
            }

            foreach (var child in source.transform.children)
            {
                var childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }

            return copy;
        }

        private static readonly HashSet<Type> CoreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform)
        };

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            var builtIn = !(source is MonoBehaviour);
            for (var t = source.GetType(); t != null && !CoreTypes.Contains(t); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (builtIn ? !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType) : IsSerialized(field))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map, builtIn));
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field) =>
            !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) &&
            (field.IsPublic || field.IsDefined(typeof(SerializeField))) && IsSerializable(field.FieldType);

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                // Arrays and lists may nest to any depth here, while Unity's serializer skips
                // jagged arrays and nested containers such as lists of lists.
                return IsSerializable(type.GetElementType());
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }

            return !typeof(Delegate).IsAssignableFrom(type) &&
                   (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
                    type.Assembly == typeof(Object).Assembly ||
                    (type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false)));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool everyField)
        {
            switch (value)
            {
                case null:
                    // A null field stays null, also for a plain serializable class; Unity's
                    // serializer has no null for such classes and gives the clone a new default
                    // instance.
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case string _:
                    return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map, everyField), i);
                    }

                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(CopyValue(item, map, everyField));
                    }

                    return listCopy;
            }

            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || typeof(Delegate).IsAssignableFrom(type))
            {
                return value;
            }

            // Plain serialized classes and structs are copied field by field (two players never share one Timer).
            var copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            var inStubs = type.Assembly == typeof(Object).Assembly;
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (inStubs || everyField ? !typeof(Delegate).IsAssignableFrom(field.FieldType) : IsSerialized(field))
                    {
                        field.SetValue(copy, CopyValue(field.GetValue(value), map, everyField || inStubs));
                    }
                }
            }

            return copy;
        }
    }
}

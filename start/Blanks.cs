// The host's part of loading a scene or a prefab: what Unity's deserialization gives a script before Awake. Strings are
// "" and arrays and lists empty rather than null, plain [Serializable] classes exist, and each reference the scene or
// prefab would fill with one of the engine's objects is filled with a blank one of the field's type, named after the
// field (under the script's own object). References to the game's own scripts are wired by the scene builders.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public static class Blanks
{
	static readonly Assembly s_Engine = typeof(GameObject).Assembly;

	public static T Fill<T>(T component) where T : Component
	{
		FillObject(component, component.transform);
		return component;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return Fill(go.AddComponent<T>());
	}

	static void FillObject(object target, Transform owner)
	{
		for (Type t = target.GetType(); t != null && t.Assembly != s_Engine; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					continue;
				object value = f.GetValue(target);
				// A field hidden from the inspector keeps what the code gives it: nothing in a scene points it anywhere.
				if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.IsDefined(typeof(HideInInspector), false))
					continue;
				if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null))
				{
					value = Blank(f.FieldType, f.Name, owner);
					if (value != null)
						f.SetValue(target, value);
				}
				else if (!f.FieldType.IsValueType && f.FieldType.IsSerializable && !(value is string) && !(value is IList))
					FillObject(value, owner);
				else if (value is IList && !(value is string))
				{
					foreach (object item in (IList)value)
					{
						if (item != null && !(item is UnityEngine.Object) && item.GetType().IsSerializable && !item.GetType().IsPrimitive && !(item is string) && !item.GetType().IsEnum)
							FillObject(item, owner);
					}
				}
			}
		}
	}

	static object Blank(Type type, string name, Transform owner)
	{
		if (type == typeof(string))
			return "";
		if (type.IsArray)
			return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
			return Activator.CreateInstance(type);
		if (type == typeof(GameObject))
			return Child(name, owner);
		if (type.Assembly != s_Engine)
		{
			if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || !type.IsSerializable || type.IsValueType)
				return null;
			object plain = Activator.CreateInstance(type, true);
			FillObject(plain, owner);
			return plain;
		}
		Type concrete = Concrete(type);
		if (concrete == null)
			return null;
		if (typeof(Transform).IsAssignableFrom(concrete))
		{
			Transform t = new GameObject(name, concrete).transform;
			t.SetParent(owner, false);
			return t;
		}
		if (typeof(Component).IsAssignableFrom(concrete))
			return Child(name, owner).AddComponent(concrete);
		if (typeof(ScriptableObject).IsAssignableFrom(concrete))
			return Named(ScriptableObject.CreateInstance(concrete), name);
		if (typeof(UnityEngine.Object).IsAssignableFrom(concrete))
			return Named((UnityEngine.Object)Activator.CreateInstance(concrete, true), name);
		return null;
	}

	// Engine types a field may name that no object is made of: the kind a scene would put there.
	static Type Concrete(Type type)
	{
		if (!type.IsAbstract && type != typeof(Collider) && type != typeof(Renderer) && type != typeof(Texture) && type != typeof(Component) && type != typeof(Behaviour))
			return type;
		if (type == typeof(Collider))
			return typeof(BoxCollider);
		if (type == typeof(Renderer))
			return typeof(MeshRenderer);
		if (type == typeof(Texture))
			return typeof(Texture2D);
		if (type == typeof(UnityEngine.UI.Graphic) || type == typeof(UnityEngine.UI.MaskableGraphic))
			return typeof(UnityEngine.UI.Image);
		return null;
	}

	static GameObject Child(string name, Transform owner)
	{
		GameObject go = new GameObject(name, owner is RectTransform ? typeof(RectTransform) : typeof(Transform));
		go.transform.SetParent(owner, false);
		return go;
	}

	static UnityEngine.Object Named(UnityEngine.Object o, string name)
	{
		o.name = name;
		return o;
	}
}

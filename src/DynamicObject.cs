/*
 * Reads, writes and invokes members by name through reflection. Each lookup tries a field first,
 * then a property, using flags that cover static and instance, public and non-public members.
 * Passing a Type as the target searches that type and hands the Type object over as the instance,
 * which reflection ignores for static members. The instance indexer and Invoke forward to the
 * object-typed static versions, so they search the runtime type.
 */
using UnityEngine;
using System;
using System.Reflection;

class DynamicObject
{
	/// <summary>
	/// FlattenHierarchy lets public and protected static members of base classes be found; private
	/// statics of base classes are still not returned.
	/// </summary>
	static BindingFlags flag = BindingFlags.Static
							 | BindingFlags.Instance
							 | BindingFlags.Public
							 | BindingFlags.NonPublic
							 | BindingFlags.FlattenHierarchy;
	
	// ---

	public static T GetValue<T>(object p_target, string p_name)
	{
		Type type = p_target is Type ? (Type) p_target : p_target.GetType();
		FieldInfo field = type.GetField(p_name, flag);
		
		// Casting to object compares the reference directly rather than through any overloaded
		// operator on FieldInfo.
		if ((object)field != null)
			return (T) field.GetValue(p_target);
		
		PropertyInfo property = type.GetProperty(p_name, flag);
		
		if ((object)property != null)
			return (T) property.GetValue(p_target, null);
		
		// An unknown name yields default(T), such as 0 for int, which looks the same as a member
		// that holds that value.
		return default(T);
	}
	
	// ---

	public static T GetValue<T, U>(U p_target, string p_name)
	{
		// Uses the static type U rather than the runtime type, so members declared only in a
		// subclass of U are not found.
		Type type = typeof(U);
		FieldInfo field = type.GetField(p_name, flag);
		
		if ((object)field != null)
			return (T) field.GetValue(p_target);
		
		PropertyInfo property = type.GetProperty(p_name, flag);
		
		if ((object)property != null)
			return (T) property.GetValue(p_target, null);
		
		return default(T);
	}

	// ---

	public static T GetValue<T, U>(string p_name)
	{
		// No instance is given, so only static members of U can be read.
		Type type = typeof(U);
		FieldInfo field = type.GetField(p_name, flag);
		
		if ((object)field != null)
			return (T) field.GetValue(type);
		
		PropertyInfo property = type.GetProperty(p_name, flag);
		
		if ((object)property != null)
			return (T) property.GetValue(type, null);
		
		return default(T);
	}
	
	// ---

	public static bool SetValue<T>(object p_target, string p_name, T p_value)
	{
		Type type = p_target is Type ? (Type) p_target : p_target.GetType();
		FieldInfo field = type.GetField(p_name, flag);
		
		if ((object)field != null)
		{
			field.SetValue(p_target, p_value);
			return true;
		}
		
		PropertyInfo property = type.GetProperty(p_name, flag);
		
		if ((object)property != null)
		{
			property.SetValue(p_target, p_value, null);
			return true;
		}
		
		return false;
	}
	
	// ---

	public static bool SetValue<T, U>(T p_target, string p_name, U p_value)
	{
		Type type = typeof(T);
		FieldInfo field = type.GetField(p_name, flag);
		
		if ((object)field != null)
		{
			field.SetValue(p_target, p_value);
			return true;
		}
		
		PropertyInfo property = type.GetProperty(p_name, flag);
		
		if ((object)property != null)
		{
			property.SetValue(p_target, p_value, null);
			return true;
		}
		
		return false;
	}
	
	// ---

	public static object Invoke<T>(T p_target, string p_name, params object[] p_args)
	{
		Type type = typeof(T);
		// The name must identify a single method; an overloaded name makes GetMethod throw
		// AmbiguousMatchException.
		MethodInfo method = type.GetMethod(p_name, flag);
		
		return method.Invoke(p_target, p_args);
	}
	
	// ---
	
	public	object	this[string p_name]
	{
		// The indexer reads and writes members of this instance by name, including those declared
		// in subclasses.
		get { return GetValue((object) this, p_name); }
		set { SetValue((object) this, p_name, value); }
	}

	public object Invoke(string p_name, params object[] p_args)
	{
		// Casting to object selects the non-generic overload, which searches the runtime type of
		// this instance.
		return Invoke((object) this, p_name, p_args);
	}	
	
	// -------------------------------
	
	public static object GetValue(object p_target, string p_name)
	{
		Type type = p_target is Type ? (Type) p_target : p_target.GetType();
		FieldInfo field = type.GetField(p_name, flag);
		
		if ((object)field != null)
			return field.GetValue(p_target);
		
		PropertyInfo property = type.GetProperty(p_name, flag);
		
		if ((object)property != null)
			return property.GetValue(p_target, null);
		
		return null;
	}
	
	// ---

	public static bool SetValue(object p_target, string p_name, object p_value)
	{
		Type type = p_target is Type ? (Type) p_target : p_target.GetType();
		FieldInfo field = type.GetField(p_name, flag);
		
		if ((object)field != null)
		{
			field.SetValue(p_target, p_value);
			return true;
		}
		
		PropertyInfo property = type.GetProperty(p_name, flag);
		
		if ((object)property != null)
		{
			property.SetValue(p_target, p_value, null);
			return true;
		}
		
		return false;
	}

	public static object Invoke(object p_target, string p_name, params object[] p_args)
	{
		Type type = p_target is Type ? (Type) p_target : p_target.GetType();
		MethodInfo method = type.GetMethod(p_name, flag);
		
		return method.Invoke(p_target, p_args);
	}
}

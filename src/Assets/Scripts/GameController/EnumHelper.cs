/*
 * Provides reflection helpers for enums. GetDescription returns a value's Description attribute
 * text, or its name when there is none, and GetLength counts an enum type's named members.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using System.Reflection;

public static class EnumHelper {
	public static string GetDescription(Enum enumValue)	{		
		FieldInfo fieldInfo = enumValue.GetType().GetField(enumValue.ToString()); 

		DescriptionAttribute[] descriptionAttributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false); 

		if ((descriptionAttributes != null) && (descriptionAttributes.Length > 0))
			return descriptionAttributes[0].Description;		

		return enumValue.ToString();
	}
	
	public static int GetLength(Type enumType) {
		// Counts names, so aliases that share a value are each counted.
		return Enum.GetNames(enumType).Length;
	}
}

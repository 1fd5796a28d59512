/*
 * Holds a reflected member together with its type and a flag saying whether the member is a field.
 */
using System;
using System.Reflection;

namespace LitJson {
	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool IsField;
		public Type Type;
	}
}

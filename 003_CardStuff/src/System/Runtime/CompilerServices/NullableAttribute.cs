/*
 * Declares, as internal types in this assembly, the attributes that record C# nullable annotations
 * in metadata.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(
		AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event |
		AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
	internal sealed class NullableAttribute : Attribute
	{
		public readonly byte[] NullableFlags;
		/// <summary>
		/// The single-byte form wraps the value in a one-element array, so both constructors expose
		/// flags through the same field.
		/// </summary>
		public NullableAttribute(byte a) { NullableFlags = new byte[] { a }; }
		public NullableAttribute(byte[] a) { NullableFlags = a; }
	}
	
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
	internal sealed class NullableContextAttribute : Attribute { public readonly byte Flag; public NullableContextAttribute(byte a) { Flag = a; } }
}

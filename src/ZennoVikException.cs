/*
 * Gives the project its own exception type on top of UnityException; each constructor only passes
 * its arguments to the matching base constructor.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

public class ZennoVikException : UnityException
{
	public ZennoVikException ()
	{
	}

	public ZennoVikException (string message) : base(message)
	{
	}

	public ZennoVikException (string message, Exception innerException) : base(message, innerException)
	{
	}

	public ZennoVikException (SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}

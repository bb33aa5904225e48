/*
 * Serializable pair of a Unity object and a choice between naming its bundle after the directory
 * or the file.
 */
using System;

using UnityEngine;

namespace Bratara
{
	[Serializable()]
	public sealed class CREATE_BUNDLE_DATA
	{
		public enum kBUNDLE_NAME_TYPE
		{
			DirectoryName = 0,
			FileName,
		};	

		public UnityEngine.Object	 m_Object;
		public kBUNDLE_NAME_TYPE	 m_BundleNameType;
	}
}

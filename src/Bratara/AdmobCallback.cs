/*
 * Holds two Action fields, both null by default, for callers to set.
 */
using System;
using UnityEngine;

using GoogleMobileAds.Api;

namespace Bratara
{
	public sealed class AdmobCallback
	{
		public Action m_OpenCallback = null;
		public Action m_RewardedCallback = null;
	}
}

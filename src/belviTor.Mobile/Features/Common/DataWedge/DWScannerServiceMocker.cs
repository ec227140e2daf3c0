/*
 * Stands in for the DataWedge scanner service with members that do nothing, so subscriptions are
 * accepted but no callback is ever raised and muting has no effect.
 */
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Features.Common.DataWedge
{
	public class DWScannerServiceMocker : IDWScanner
	{
		public void MuteAllExcept(string key)
		{
		}

		public void OnNewScan(ScannerObject scannerObject)
		{
		}

		public void Subscribe(string key, EventCallback<ScannerObject> callback)
		{
		}

		public void UnmuteAll()
		{
		}

		public void Unsubscribe(string key)
		{
		}
	}
}

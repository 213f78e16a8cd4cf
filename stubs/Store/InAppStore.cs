/*
 * Stands in for the platform store's in-app purchase SDK. Every purchase answers unpaid: the store
 * reports it cancelled. Only a test's own call, InAppStore.PayNext = true, makes the next purchase
 * paid; the store then answers with a receipt.
 */
using System;
using UnityEngine;

public static class InAppStore
{
	public static bool PayNext;

	public static void Purchase(string productId, Action<string> onPaid, Action onCancelled)
	{
		bool paid = PayNext;
		PayNext = false;
		Debug.Log("store: " + productId + (paid ? " paid" : " cancelled"));
		if (paid)
			onPaid("receipt:" + productId);
		else
			onCancelled();
	}
}

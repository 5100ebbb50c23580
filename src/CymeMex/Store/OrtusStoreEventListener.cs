/*
 * Store listener that exists as one lazily created component and, on this platform, reports no
 * payment ability, no valid products and no purchasable product, while refusing any purchase with
 * an exception.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CymeMex.Store
{
	public class OrtusStoreEventListener : MonoBehaviour
	{
		const int ProductRequestRepollSuccessTime = 7200;
		const int ProductRequestRepollFailureTime = 600;

		public event Action<OrtusStoreProduct,string> productPurchaseSucceededEvent;
		public event Action<OrtusStoreProduct,string> productPurchaseFailedEvent;
		public event Action<OrtusStoreProduct,string> productPurchaseCanceledEvent;
		
		
		static OrtusStoreEventListener instance;
		OrtusStoreProduct productToPurchase;
		bool isPurchasingProduct = false;


		public static OrtusStoreEventListener Instance
		{
			get
			{
				// The first access spawns the component, and Spawn marks its GameObject
				// DontDestroyOnLoad, so the same instance survives scene loads.
				if( instance == null )
					Spawn();
				return instance;
			}
		}
		
		
		private static void Spawn ()
		{
			var go = new GameObject( "_OrtusStoreKitEventListener" );
			DontDestroyOnLoad( go );
			instance = go.AddComponent<OrtusStoreEventListener>();
		}

		public bool CanMakePayments
		{
			get
			{
				return false;
			}
		}
		
		public List<OrtusStoreProduct> GetValidProductsForUser( bool isTwoPlayerCloudActive, bool isFourPlayerCloudActive )
		{
			// A new empty list comes back whatever the flags, so callers may add to it without
			// affecting anything shared.
			return new List<OrtusStoreProduct>();
		}
		
		public OrtusStoreProduct GetValidOrtusProductWithId( string productIdentifier )
		{
			return null;
		}
		
		
		public bool PurchaseProduct( OrtusStoreProduct product )
		{
			// The method never returns a value, so callers must catch this exception rather than
			// check a result.
			throw new Exception( "Unable to make purchases on non-iOS devices." );
		}
	}
}

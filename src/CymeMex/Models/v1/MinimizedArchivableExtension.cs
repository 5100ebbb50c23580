/*
 * Writes and reads the reduced archive form of an object: its class name and GUID, plus the card
 * type as an integer for cards. Decoding restores only the GUID and the card type; the class name
 * is not read here.
 */
using UnityEngine;

namespace CymeMex.Models.v1 {
	public static class MinimizedArchivableExtension {
		public static void EncodeWithMinimizedArchive(this IMinimizable archivable, ModelArchive archive) {
			archive.EncodeStringForKey(ModelArchive.TypeKey, ModelArchive.ClassName(archivable));
			archive.EncodeStringForKey(ModelArchive.GuidKey, archivable.GUID);

			if(archivable is ICard) {
				archive.EncodeIntForKey(ModelArchive.CardTypeKey, (int) ((ICard) archivable).Type);
			}
		}

		public static void DecodeWithMinimizedArchive(this IMinimizable archivable, ModelArchive archive) {
			archivable.GUID = archive.DecodeStringForKey(ModelArchive.GuidKey);

			if(archivable is ICard) {
				((ICard) archivable).Type = (CardType) System.Enum.ToObject(typeof(CardType), archive.DecodeIntForKey(ModelArchive.CardTypeKey));
			}
		}
	}
}

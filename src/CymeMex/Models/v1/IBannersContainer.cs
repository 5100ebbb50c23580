/*
 * Declares an archivable holder of read-only banner cards, changed through AddBanner and
 * RemoveBanner.
 */
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1
{
	public interface IBannersContainer : IGloballyIdentifiable, IMinimizable, IModelArchivable
	{
		ReadOnlyCollection<ICard> BannerCards { get; }
		
		void AddBanner(ICard banner);
		
		void RemoveBanner(ICard banner);
	}
}

using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Ratings: the server averages all it is sent; this device keeps its own.
	/// </summary>
	public class StatisticsService
	{
		readonly ServiceFactory factory;

		public StatisticsService (ServiceFactory factory)
		{
			this.factory = factory;
		}

		string Url (ProductItemType type, string id)
		{
			return factory.Configuration.GetConfig ().ServerUrl + "ratings/" + type + "/" + id;
		}

		/// <summary>
		/// The server's average; a UserItemRating with it once this device rated the item.
		/// </summary>
		public async Task<ItemRating> GetItemRatingAsync (ProductItemType type, string id)
		{
			var average = JsonConvert.DeserializeObject<ItemRating> (await ServiceFactory.Http.GetStringAsync (Url (type, id)));
			var own = factory.Db (db => db.Find<UserItemRating> (type + "/" + id));
			if (own == null)
				return average;
			own.AverageRating = average.AverageRating;
			return own;
		}

		public async Task<ItemRating> RateItemAsync (ProductItemType type, string id, int rating)
		{
			var response = await ServiceFactory.Http.PostAsync (Url (type, id), new StringContent (JsonConvert.SerializeObject (new { Rating = rating })));
			response.EnsureSuccessStatusCode ();
			var own = JsonConvert.DeserializeObject<UserItemRating> (await response.Content.ReadAsStringAsync ());
			own.ItemKey = type + "/" + id;
			own.UserRating = rating;
			factory.Db (db => db.InsertOrReplace (own));
			return own;
		}
	}
}

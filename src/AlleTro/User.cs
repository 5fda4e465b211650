using UnityEngine;

namespace AlleTro
{
	/// <summary>
	/// The player as analytics knows them: an id made on the first launch and kept in PlayerPrefs
	/// once a hit has been sent with it.
	/// </summary>
	public class User
	{
		const string idKey = "AlleTroUserId";

		public string Id { get; private set; }

		public static User Generate()
		{
			User user = new User();
			user.Id = PlayerPrefs.GetString(idKey, string.Empty);
			if (user.Id == string.Empty)
			{
				user.Id = System.Guid.NewGuid().ToString("N");
			}
			return user;
		}

		public void SaveIdIfNeeded()
		{
			if (PlayerPrefs.GetString(idKey, string.Empty) != Id)
			{
				PlayerPrefs.SetString(idKey, Id);
				PlayerPrefs.Save();
			}
		}
	}
}

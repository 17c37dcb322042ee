/*
 * Tracks whether a car skin prefab is unlocked, reusing one model per prefab through a static
 * cache and binding the flag to a player preference that callers read reactively and set with
 * unlock.
 */
using Assets.Code.Cars;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

using static com.beltelor.LORVARELLib.Extensions.IDictionaryExts;
using System.Collections.Generic;

namespace Assets.Code.Models
{
	public class CarsSkinModel
	{
		private readonly IRxRef<bool> _isUnlocked;
		public readonly CarBinding prefab;

		private static readonly Dictionary<CarBinding, CarsSkinModel> cache =
			 new Dictionary<CarBinding, CarsSkinModel>();
		/// <summary>
		/// Only way to obtain a model, since the constructor is private.
		/// </summary>
		public static CarsSkinModel a(CarBinding prefab) =>
			cache.getOrUpdate(prefab, () => new CarsSkinModel(prefab));

		/// <summary>
		/// Exposed as a read-only value, so only unlock changes it from outside.
		/// </summary>
		public IRxVal<bool> isUnlocked { get { return _isUnlocked; } }

		private CarsSkinModel(CarBinding prefab)
		{
			this.prefab = prefab;
			// The key uses uniqueIdentifier, so prefabs with the same identifier share one
			// unlocked state; it defaults to locked.
			_isUnlocked = PrefVal.player.boolean($"car-permanent|{prefab.uniqueIdentifier}", false);
		}

		public void unlock() { _isUnlocked.value = true; }
	}
}

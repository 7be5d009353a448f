/*
 * A latitude and longitude pair, treated as valid unless both are exactly zero.
 */
using System;

namespace RalmeLio
{
	public class Coordinates
	{
		#region Public Properties
		public Double Latitude { get; set; }
		public Double Longitude { get; set; }

		public Boolean ValidCoordinates
		{
			get
			{
				return (Latitude != 0 || Longitude != 0);
			}
		}
		#endregion
	}
}

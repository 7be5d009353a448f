/*
 * One side menu entry, whose target page type defaults to HomePageDetail unless set.
 */
using System;
using Xamarin.Forms;

namespace RalmeLio
{
	public class HomePageMasterMenuItem
	{
		public HomePageMasterMenuItem()
		{
			TargetType = typeof(HomePageDetail);
		}
		public int Id { get; set; }
		public string Title { get; set; }
		
		public Type TargetType { get; set; }
	}
}

/*
 * Holds a product module's name, set once by the constructor; a null name throws
 * ArgumentNullException, so Name is never null.
 */
using System;

namespace CrashSceneInvestigator.Products
{
	public class ProductModule
	{
		public ProductModule(string name)
		{
			if (name == null)
			{
				throw new System.ArgumentNullException("name", "Please provide a name " +
				                                               "for the module");
			}
			Name = name;
		}

		public string Name
		{
			get;
			private set;
		}
	}
}

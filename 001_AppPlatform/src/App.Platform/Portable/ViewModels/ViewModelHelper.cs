/*
 * Unwraps the model object held inside an ElementViewModel.
 */
using System;

namespace App.Platform.ViewModels
{
	public static class ViewModelHelper
	{
	    public static T GetModel<T> (this ElementViewModel vm) where T:class
	    {
	        try
	        {
	            // A model of another type gives null, since "as" does not throw.
	            return vm.Model as T;
	        }
	        catch (Exception)
	        {
	            return null;
	        }
	    }

        public static object GetModel(object model) {
            try {
                // pattern matching as per C# 7
                if (model is ElementViewModel convertedModel) {
                    return convertedModel.Model;
                }

                return model;
            }
            catch (Exception) { }

            return model;
        }
    }
}

/*
 * Declares a private type nested in the Index page that holds one product together with its
 * similar products, images, features and extra features.
 */
using System;
using System.Collections.Generic;
using DormeNex.Model;
using DormeNex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Product
{
    public partial class Index : ContentPage
    {
        class Product
        {
            public DormeNex.Model.ProductOne _product { get; set; }
            /// <summary>
            /// Each list starts out null, since nothing here creates it.
            /// </summary>
            public List<ProductSimilar> similar { get; set; }
            public List<ProductImages> images { get; set; }
            public List<ProductFeatures> features { get; set; }
            public List<ProductAddionalFeatures> extrafeatures { get; set; }
        }
    }
}

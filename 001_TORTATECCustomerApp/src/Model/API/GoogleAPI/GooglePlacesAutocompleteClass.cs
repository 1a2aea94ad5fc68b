/*
 * Each prediction keeps only the suggestion's text and its place id. The lower-case names match
 * the reply's JSON fields.
 */
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API.GoogleAPI
{
    // Google Places Autocomplete response.
    public class GooglePlacesAutocompleteClass
    {
        public List<GooglePrediction> predictions { get; set; }
        public string status { get; set; }
    }

    public class GooglePrediction
    {
        public string description { get; set; }
        public string place_id { get; set; }
    }
}

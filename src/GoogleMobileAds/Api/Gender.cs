namespace GoogleMobileAds.Api
{
    // These values are how the AdMob 2.0 native SDK identifies each gender. These are also
    // how the AdMob 2.0 native SDK stores the gender in the Native Shared preference file.
    public enum Gender
    {
        Unknown = 0,

        Male = 1, // The AdMob 2.0 native SDK identifies males with the value "M".

        Female = 2 // The AdMob 2.0 native SDK identifies females with the value "F".
    }
}

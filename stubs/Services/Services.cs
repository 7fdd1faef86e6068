// Stand-in for the ad, store and social services: ads count as watched, purchases answer unpaid, shares succeed.
using System;
using System.Collections.Generic;

namespace Services
{
    public static class Ads
    {
        public static bool ShowInterstitial()
        {
            Console.WriteLine("Ads: interstitial shown");
            return true;
        }

        public static void ShowRewarded(Action onWatched)
        {
            Console.WriteLine("Ads: rewarded shown -> watched");
            onWatched();
        }
    }

    public static class Store
    {
        // Only a test sets this; the store answers unpaid otherwise.
        public static bool AnswerPaid { get; set; }

        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "hint", "¥6.00" },
            { "skip", "¥6.00" },
            { "premium", "¥18.00" }
        };

        public static string GetPrice(string productId)
        {
            string price = prices.TryGetValue(productId, out string known) ? known : "";
            Console.WriteLine("Store: price " + productId + " -> " + price);
            return price;
        }

        public static void Purchase(string productId, Action<bool> onResult)
        {
            bool paid = AnswerPaid;
            Console.WriteLine("Store: purchase " + productId + " -> " + (paid ? "paid" : "unpaid"));
            onResult(paid);
        }
    }

    public static class Social
    {
        public static void Share(string link, Action<bool> done)
        {
            Console.WriteLine("Social: share " + link + " -> done");
            done(true);
        }

        public static void Invite(string link, Action<bool> done)
        {
            Console.WriteLine("Social: invite " + link + " -> done");
            done(true);
        }
    }
}

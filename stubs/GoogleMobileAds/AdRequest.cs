// Stand-in for the mobile ads SDK: ad requests, sizes and event arguments.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();
        public bool? ChildDirected { get; private set; }

        public class Builder
        {
            readonly AdRequest request = new AdRequest();

            public Builder AddExtra(string key, string value) { request.Extras[key] = value; return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { request.ChildDirected = tag; return this; }
            /// <summary>
            /// This stub returns the builder's one request every time, so later builder calls
            /// change it. The SDK builds a new request on each call.
            /// </summary>
            public AdRequest Build() { return request; }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int Width { get; }
        public int Height { get; }

        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}

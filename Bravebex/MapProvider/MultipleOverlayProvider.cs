/*
 * Stacks several GMap.NET providers into one by keeping an ordered list, exposing it through
 * Overlays and taking the projection from its first entry. Init derives Name by joining the
 * providers' names with dashes, and Id by folding each provider's GUID into a fixed base GUID with
 * a position-shifted XOR. Clear and AddOverlay call Init after changing the list, while subclasses
 * that edit the list directly must call it themselves. The class draws no tiles of its own.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.Projections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bravebex
{
    namespace MapProvider
    {
        /// <summary>
        /// This provider adds all overlays specified to the base map.
        /// Necessary to add more than one overlay
        /// </summary>
        public class MultipleOverlayProvider : GMapProvider
        {
            private static MultipleOverlayProvider instance;

            public static MultipleOverlayProvider Instance
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new MultipleOverlayProvider();
                    }
                    return instance;
                }
            }

            /// <summary>
            /// Derived state that Init rebuilds from overlays; subclasses share both this field and
            /// name.
            /// </summary>
            protected Guid id;

            protected string name;
            /// <summary>
            /// Order matters: the first entry supplies Projection, and the position of each entry
            /// affects Id.
            /// </summary>
            protected List<GMapProvider> overlays = new List<GMapProvider>();

            protected MultipleOverlayProvider()
            {
                RefererUrl = "https://www.taldevik.ch";
                MaxZoom = 17;
                MinZoom = 7;
                Copyright = "Markus Taldevik";

                // The list is empty at this point, so name becomes empty and id is the plain base
                // GUID.
                Init();

            }

            protected void Init()
            {
                name = "";
                id = new System.Guid("F5DC67CB-C4CB-46AF-9350-3A303FC5A442");

                // k is the overlay's position and shifts which byte of its GUID is used. As a
                // result, the same providers in another order, or one provider listed twice, do
                // not reduce to the plain XOR result.
                int k = 0;
                foreach (GMapProvider overlay in Overlays)
                {
                    name += overlay.Name + "-";

                    // Combines ID of this provider and ID of underlying provider through a XOR function
                    byte[] ba1 = id.ToByteArray();
                    byte[] ba2 = overlay.Id.ToByteArray();
                    for (int i = 0; i < ba1.Length; i++)
                    {
                        // Example: for the second overlay (k = 1), id byte 0 is XORed with overlay
                        // byte 1, and id byte 15 wraps around to overlay byte 0.
                        ba1[i] = (byte)(ba1[i] ^ ba2[(i + k) % ba1.Length]);
                    }
                    id = new Guid(ba1);
                    k++;
                }

                // Drops the trailing dash, so overlays named A and B give "A-B", while an empty
                // list leaves an empty name.
                if (name.Length>0)
                    name = name.Substring(0,name.Length - 1);
            }
            public override Guid Id
            {
                get
                {
                    if (id == System.Guid.Empty)
                    {
                        id = new System.Guid("F5DC67CB-C4CB-46AF-9350-3A303FC5A442");
                    }
                    return id;
                }
            }
            public override string Name
            {
                get
                {
                    return name;
                }
            }

            public override GMapProvider[] Overlays
            {
                get
                {
                    // ToArray returns a new copy on each call, so callers cannot change the list
                    // through it.
                    return overlays.ToArray();
                }
            }

            public virtual void Clear()
            {
                overlays.Clear();
                Init();
            }
            public void AddOverlay(GMapProvider mapProvider)
            {
                // Appends the provider at the end; the first provider added sets the Projection.
                overlays.Add(mapProvider);
                Init();
            }

            public override PureProjection Projection
            {
                get
                {
                    // With no overlays this index throws IndexOutOfRangeException.
                    return Overlays[0].Projection;
                }
            }

            public override PureImage GetTileImage(GPoint pos, int zoom)
            {
                // No image is produced here, so tiles have to come from the providers listed in
                // Overlays.
                return null;
            }
        }
    }
}

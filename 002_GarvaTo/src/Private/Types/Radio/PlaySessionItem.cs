using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using GarvaTo.Internal;
using GarvaTo.Types;
using GarvaTo.Private.Types.Advertising.Vast;

namespace GarvaTo.Private.Types.Radio
{
    /// <summary>
    /// A Play Session item is single item in a play session. This can be either a music track or an advert.
    /// </summary>
    /// <typeparam name="T">The type of the item in the play session. Currently this is either <see cref="Product"/> or <see cref="VastAd"/>.</typeparam>
    public class PlaySessionItem<T> : IPlaySessionItem
    {
        /// <summary>
        /// Applied to Metadata on every read of Source, so the link is worked out anew each time
        /// and never cached.
        /// </summary>
        private readonly Func<T, Uri> _sourceAccessor;

        /// <summary>
        /// A abstract representation of a single item in a play session
        /// </summary>
        /// <param name="metadata">The metadata of this item. This is what we think the item is</param>
        /// <param name="sourceAccessor">A function with a single argument <typeparam name="T"/> that returns a <see cref="Uri"/> object that references the streaming source of the media</param>
        public PlaySessionItem(T metadata, Func<T, Uri> sourceAccessor)
        {
            Metadata = metadata;
            _sourceAccessor = sourceAccessor;
        }

        /// <summary>
        /// The metadata of this item in the Play Session
        /// </summary>
        public object Metadata { get; private set; }

        /// <summary>
        /// The source to be used to stream the media this item represents.
        /// </summary>
        public Uri Source
        {
            get
            {
                // The cast back to T always holds, because Metadata is only ever set from the
                // constructor's T argument.
                return _sourceAccessor((T) Metadata);
            }
        }

        /// <summary>
        /// Parses a json token into a <see cref="IPlaySessionItem"/> instance.
        /// </summary>
        /// <param name="item">The json token representing the item.</param>
        /// <param name="settings">The configuration settings</param>
        /// <returns>The parsed play session item.</returns>
        public static IPlaySessionItem FromJToken(JToken item, IMusicClientSettings settings)
        {
            // The "type" field picks the concrete item; any other value, or a missing one, reaches
            // the throw below.
            switch (item.Value<string>("type"))
            {
                case "vast":
                    return new PlaySessionItem<VastAd>(VastAd.FromJToken(item), ad =>
                        {
                            // FirstOrDefault yields null when no creative has a linear part with
                            // media files.
                            var linear = ad
                                .Creatives
                                .Where(x => x.Linear != null)
                                .Select(x => x.Linear)
                                .FirstOrDefault(x => x.MediaFiles.Any());
                            var mediaFile = linear == null ? null : linear.MediaFiles.FirstOrDefault();

                            // A null Source means no linear part had a media file.
                            return mediaFile == null ? null : mediaFile.Value;
                        });
                case "musictrack":
                    return new PlaySessionItem<Product>(Product.FromJTokenPrivate(item, settings), p => p.StandardSource);

            }
            // An unknown item type fails the whole parse instead of being skipped.
            throw new IndexOutOfRangeException("Item type invalid. Cannot parse this to a PlaySessionItem");
        }
    }
}

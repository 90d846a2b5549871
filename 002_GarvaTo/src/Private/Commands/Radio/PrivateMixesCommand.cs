/*
 * Lists mixes as MixesCommand does, but parses each one with Mix.FromJTokenPrivate through the
 * overridden MixParser.
 */
using GarvaTo.Commands;
using GarvaTo.Types;

namespace GarvaTo.Private.Commands.Radio
{
    internal class PrivateMixesCommand : MixesCommand
    {
        protected override JTokenConversionDelegate<Mix> MixParser
        {
            get
            {
                return Mix.FromJTokenPrivate;
            }
        }
    }
}

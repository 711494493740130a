using BranoVex.Util;
using Calleza.Packets;
using Calleza.Enums;

namespace EatMe.GameMode
{
}

// Stand-in for the game's live game server: one food point, virus or player cell.
using System.IO;

internal class StandInEntity
{
    public const byte FlagName = 1;
    public const byte FlagVirus = 2;
    public const byte FlagFood = 8;

    public int Id;
    public byte Flags;
    public float X;
    public float Y;
    public float Size;
    public byte R;
    public byte G;
    public byte B;
    public StandInClient Owner;

    public bool Touches(StandInEntity other, float reach)
    {
        float dx = other.X - X;
        float dy = other.Y - Y;
        return dx * dx + dy * dy < reach * reach;
    }

    public void Write(BinaryWriter writer)
    {
        writer.Write(Flags);
        writer.Write(Id);
        writer.Write(X);
        writer.Write(Y);
        writer.Write(Size);
        writer.Write(R);
        writer.Write(G);
        writer.Write(B);
        if (Owner != null)
        {
            writer.Write(Owner.Skin);
            writer.Write(Owner.Nick);
        }
    }
}

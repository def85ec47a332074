/*
 * Drives the arena's match manager by writing server updates byte by byte and passing them through
 * reflection to its private handler, then inspects the private entity pool and id-to-entity
 * dictionary that the handler fills. Updates carry rising tick numbers because the manager uses
 * ticks to drop stale updates and to age out cells that stop being mentioned.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rules a match rests on: ServerUpdates fed to the match manager in the arena scene.</summary>
public class MatchRuleTests
{
    /// <summary>A cell of a ServerUpdate: flags 1 name, 2 virus, 8 food.</summary>
    struct Cell
    {
        public int Id;
        public byte Flags;
        public float X, Y;
        public string Name;

        public Cell(int id, byte flags, float x, float y, string name = null)
        {
            Id = id;
            Flags = flags;
            X = x;
            Y = y;
            Name = name;
        }
    }

    /// <summary>Feeds one ServerUpdate as the protocol lays it out.</summary>
    static void Feed(MultiplayerManagerEnhanced match, int tick, int[] own, int[] eats, Cell[] cells, params int[] kept)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter w = new BinaryWriter(stream);
        w.Write((byte)0);
        w.Write(tick);
        w.Write(0);
        w.Write(400f);
        w.Write(own.Length);
        foreach (int id in own)
        {
            w.Write(id);
        }
        // Eats are (eater, eaten) id pairs, so the count written is half the ids. The test's {1,
        // 3, 1, 99} is two pairs, and 99 names no cell, which the handler must tolerate.
        w.Write(eats.Length / 2);
        foreach (int id in eats)
        {
            w.Write(id);
        }
        w.Write(cells.Length);
        foreach (Cell c in cells)
        {
            w.Write(c.Flags);
            w.Write(c.Id);
            w.Write(c.X);
            w.Write(c.Y);
            w.Write(40f);
            w.Write(new byte[] { 200, 100, 50 });
            // Mask 10 is bits 2 and 8 together, so only a cell that is neither virus nor food,
            // such as cell 2 with flags 0, carries this extra int.
            if ((c.Flags & 10) == 0)
            {
                w.Write(0);
            }
            if ((c.Flags & 1) != 0)
            {
                w.Write(c.Name);
            }
        }
        w.Write(kept.Length);
        foreach (int id in kept)
        {
            w.Write(id);
        }
        stream.Position = 0;
        Call(match, "ProcessServerUpdate", new BinaryReader(stream));
    }

    static readonly int[] None = new int[0];

    [Fact]
    public void ServerUpdatesMakeCellsFromThePoolEatCacheNamesAndSweepSilentCells()
    {
        using Game g = Game.Boot();
        MultiplayerManagerEnhanced match = g.Arena();
        Stack<Entity> pool = Private<Stack<Entity>>(match, "entityPool");
        Dictionary<int, Entity> cells = Private<Dictionary<int, Entity>>(match, "entityDictionary");

        Feed(match, 10, new[] { 1, 2 }, None, new[] { new Cell(1, 1, 100, 100, "Ann"), new Cell(2, 0, 300, 100), new Cell(3, 8, 50, 50), new Cell(4, 2, 900, 900) });
        // Four new cells take four entities from the pool, leaving 996 of the initial 1000.
        Assert.Equal(996, pool.Count);
        Assert.Equal(new[] { EntityType.Player, EntityType.Point, EntityType.Virus }, new[] { cells[1].type, cells[3].type, cells[4].type });
        g.Run(0.1f);
        // The camera follows the centre of the two own cells: (100 + 300) / 2 = 200 on x, and 100
        // on y.
        Assert.Equal(200f, Camera2DFollow.instance.target.x, 0);
        Assert.Equal(100f, Camera2DFollow.instance.target.y, 0);

        Feed(match, 11, new[] { 1, 2 }, None, new[] { new Cell(1, 1, 100, 100, "Bob") });
        Feed(match, 12, new[] { 1, 2 }, None, new[] { new Cell(1, 0, 100, 100) });
        // A name sticks from its first sighting: neither the later 'Bob' nor a nameless update
        // replaces 'Ann'.
        Assert.Equal("Ann", cells[1].entityName);

        Feed(match, 13, new[] { 1, 2 }, new[] { 1, 3, 1, 99 }, new Cell[0], 1, 2);
        Assert.True(cells[3].dying);
        Assert.False(cells[1].dying);
        Entity eaten = cells[3];
        // At 0.15 s the eaten cell is part-way through its fade and has moved from (50, 50) toward
        // its eater at (100, 100). By 0.45 s it has left the dictionary and its object is
        // inactive.
        g.Run(0.15f);
        Assert.InRange(eaten.color.a, 0.01f, 0.99f);
        Assert.True(eaten.transform.position.x > 50 && eaten.transform.position.y > 50, "not pulled toward the eater");
        g.Run(0.3f);
        Assert.False(cells.ContainsKey(3));
        Assert.False(eaten.gameObject.activeSelf);

        // Cell 4 was last mentioned at tick 10. Through tick 20, ten ticks later, it still lives;
        // tick 21 marks it dying, while cell 1, listed as kept, stays.
        for (int tick = 14; tick <= 20; tick++)
        {
            Feed(match, tick, new[] { 1, 2 }, None, new Cell[0], 1, 2);
        }
        Assert.False(cells[4].dying);
        Feed(match, 21, new[] { 1, 2 }, None, new Cell[0], 1, 2);
        Assert.True(cells[4].dying);
        Assert.False(cells[1].dying);
    }

    [Fact]
    public void CellsInterpolateOverTwoTicksThenExtrapolateStayInTheArenaAndDropOldUpdates()
    {
        using Game g = Game.Boot();
        MultiplayerManagerEnhanced match = g.Arena();
        Dictionary<int, Entity> cells = Private<Dictionary<int, Entity>>(match, "entityDictionary");
        Feed(match, 40, None, None, new[] { new Cell(5, 0, 1000, 1000), new Cell(6, 0, 9990, 5000) });
        Feed(match, 41, None, None, new[] { new Cell(5, 0, 1010, 1000), new Cell(6, 0, 10010, 5000) });
        // A repeated tick 41 and an older tick 39 must both be ignored, or cell 5 would head
        // toward 2000 or 3000.
        Feed(match, 41, None, None, new[] { new Cell(5, 0, 2000, 2000) });
        Feed(match, 39, None, None, new[] { new Cell(5, 0, 3000, 3000) });

        PlayerLoop.Frame();
        PlayerLoop.Frame();
        // Two frames in, x lies strictly between the two reported positions, so the cell is
        // interpolated rather than snapped.
        Assert.InRange(cells[5].transform.position.x, 1000.1f, 1010f);
        g.Run(0.3f);
        // At 0.3 s cell 5 has run on past 1010 along the same line, with y unchanged at 1000. Cell
        // 6 is held at the 10000 edge.
        Assert.InRange(cells[5].transform.position.x, 1030f, 1100f);
        Assert.Equal(1000f, cells[5].transform.position.y, 1);
        Assert.Equal(10000f, cells[6].transform.position.x);
        g.Run(0.8f);
        // By then extrapolation has ended, and the cell rests on its last reported x.
        Assert.Equal(1010f, cells[5].transform.position.x, 1);
    }

    [Fact]
    public void PingsWithoutAnswerAreDroppedAfterFiveSeconds()
    {
        using Game g = Game.Boot();
        MultiplayerManagerEnhanced match = g.Arena();
        g.Run(6f);
        object requests = Private<object>(match, "pingRequests");
        // The count is read through reflection because the test does not name the collection's
        // type. Nine to eleven left after 6 s means that only about the last five seconds of
        // unanswered pings remain.
        Assert.InRange((int)requests.GetType().GetProperty("Count").GetValue(requests), 9, 11);
    }
}

/*
 * Builds single components on bare game objects, without a scene, and checks what each one does.
 * It covers the house grid's tiles and rooms, the carpet trail's mesh layout, the mover's fly-in,
 * trail, grab and jump, the player's noise decay and gravity, and the test timeout report. Fields
 * are set by hand before the first Engine.Step, and runs of frames stand in for elapsed time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class ScriptTests : EngineTest
{
    /// <summary>
    /// The house test finds the instances placed from these objects by their "(Clone)" suffix.
    /// </summary>
    static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

    [Fact]
    public void HouseHasEntranceOnRowZeroBedroomAwayAndDoorsByPlace()
    {
        var house = new GameObject("House").AddComponent<HouseGenerator>();
        // At the smallest size every cell the bedroom may take is on the border, where its rotation is ruled.
        house.GridSize = 3;
        house.OneDoorTile = Prefab("1");
        house.TwoDoorsTile = Prefab("2");
        house.ThreeDoorsTile = Prefab("3");
        house.ForDoorsTile = Prefab("4");
        house.ThreeDoorsEntranceObjects = house.ForDoorsEntranceObjects = new[] { Prefab("Entrance") };
        house.OneDoorsBedroomObjects = new[] { Prefab("Bedroom") };
        Engine.Step();

        // Tile clones are named "1(Clone)" to "4(Clone)", exactly 8 characters, which sets them
        // apart from the entrance and bedroom clones; the 9 tiles are one per cell of the 3 by 3
        // grid.
        var clones = house.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("(Clone)")).ToList();
        var entrance = Scenes.Cell(house, clones.Single(t => t.gameObject.name == "Entrance(Clone)").position);
        var bedroom = Scenes.Cell(house, clones.Single(t => t.gameObject.name == "Bedroom(Clone)").position);
        var tiles = clones.Where(t => t.gameObject.name.Length == 8).ToDictionary(t => Scenes.Cell(house, t.position));
        Assert.Equal(9, tiles.Count);
        Assert.Equal(0, entrance.z);
        // The distance is straight-line, so an entrance at (1,0) rules out (0,1), (1,1) and (2,1),
        // while (1,2) at distance 2 is still allowed.
        Assert.True(Vector2.Distance(new Vector2(entrance.x, entrance.z), new Vector2(bedroom.x, bedroom.z)) >= 2);
        foreach (var (cell, tile) in tiles)
        {
            // With size 3 an even coordinate is 0 or 2, a border, so borders is 2 for a corner, 1
            // for an edge and 0 for the centre. Each border takes one door and the entrance adds
            // one, so an entrance at (1,0) needs 4 - 1 + 1 = 4; the bedroom has one door.
            int borders = (cell.x % 2 == 0 ? 1 : 0) + (cell.z % 2 == 0 ? 1 : 0);
            int doors = cell == bedroom ? 1 : 4 - borders + (cell == entrance ? 1 : 0);
            Assert.Equal(doors.ToString(), tile.gameObject.name.Substring(0, 1));
        }
        // Turns are compared exactly, so they must come out as exact quarter turns.
        Assert.All(tiles.Values, t => Assert.Contains(t.eulerAngles.y, new[] { 0f, 90f, 180f, 270f }));
        float turn = tiles[bedroom].eulerAngles.y;
        // For each border the bedroom lies on, one turn is ruled out: 0 at x 0, 180 at x 2, 270 at
        // z 0 and 90 at z 2.
        Assert.False(bedroom.x == 0 && turn == 0 || bedroom.x == 2 && turn == 180 || bedroom.z == 0 && turn == 270 || bedroom.z == 2 && turn == 90);
    }

    [Fact]
    public void CarpetTrailIsAStripOfQuadsHalfTheWidthEachSide()
    {
        var trail = new GameObject("Trail").AddComponent<CarpetRenderer>();
        trail.gameObject.AddComponent<MeshFilter>();
        trail.CarpetWidth = 2;
        Engine.Step();

        var points = Enumerable.Range(0, 3).Select(i => new CarpetPoint(new Vector3(i, 0, 0), Vector3.zero)).ToList();
        trail.GenerateCarpet(points);

        var mesh = trail.GetComponent<MeshFilter>().mesh;
        // Width 2 puts each point's vertex pair at z -1 and +1, and the pairs follow the points
        // along x.
        Assert.Equal(new[] { -1f, 1f, -1f, 1f, -1f, 1f }, mesh.vertices.Select(v => v.z));
        Assert.Equal(new[] { 0f, 0f, 1f, 1f, 2f, 2f }, mesh.vertices.Select(v => v.x));
        // Each pair of neighbouring points makes a quad of two triangles, (0,1,2) and (2,1,3) for
        // the first. The array holds six indices per point, so with 3 points the last six stay
        // zero.
        Assert.Equal(new[] { 0, 1, 2, 2, 1, 3, 2, 3, 4, 4, 3, 5, 0, 0, 0, 0, 0, 0 }, mesh.triangles);
        trail.GenerateCarpet(points);
        // Unity-style equality reports a destroyed object as null, so the first mesh compares
        // equal to null once the second call has replaced it.
        Assert.True(mesh == null, "the mesh of the last call is freed");
    }

    [Fact]
    public void SnakeFliesInTrailsItsBonesGoesBackOnJumpAndGrabs()
    {
        var snake = new GameObject("Snake");
        var body = snake.AddComponent<Rigidbody>();
        body.useGravity = false;
        var bones = new GameObject("Bones");
        for (int i = 0; i < 3; i++)
        {
            new GameObject("Bone" + i).transform.parent = bones.transform;
        }
        var moving = snake.AddComponent<Moving>();
        moving.BonesParent = bones.transform;
        moving.PositionToTweenAtStart = new GameObject("Start").transform;
        moving.PositionToTweenAtStart.position = new Vector3(0, 0, 5);
        moving.PlayerCamera = new GameObject("Camera").AddComponent<Camera>();
        moving.front = true;

        // 51 frames finish the fly-in to z 5, and the next 50 move the head on by about speed. The
        // first bone sits at the head's z, and the second follows the path behind it.
        Frames(51);
        Assert.True(Vector3.Distance(snake.transform.position, new Vector3(0, 0, 5)) < 0.1f);
        Frames(50);
        Assert.InRange(snake.transform.position.z, 5 + moving.speed - 0.5f, 5 + moving.speed + 0.5f);
        Assert.Equal(snake.transform.position.z, moving.bones[1].position.z);
        Assert.True(moving.bones[2].position.z > 6, "the bone behind the head follows its path");

        var person = new GameObject("Person");
        person.AddComponent<AudioSource>();
        person.transform.position = snake.transform.position + new Vector3(3, 0, 0);
        // The person starts 3 units to the side. 13 frames later it is within 0.5 of the snake
        // with its sound playing, and 10 frames after that the snake has flown more than 1 away.
        moving.GrabPerson(person.transform);
        Frames(13);
        Assert.True(person.GetComponent<AudioSource>().isPlaying);
        Assert.True(Vector3.Distance(person.transform.position, snake.transform.position) < 0.5f);
        Frames(10);
        Assert.True(Vector3.Distance(person.transform.position, snake.transform.position) > 1, "it flies on after the grab");

        // With front cleared, one frame of Jump makes the body kinematic and sets goBack, and the
        // snake keeps moving.
        moving.front = false;
        Input.SetButtonDown("Jump", true);
        Frames(1);
        Input.SetButtonDown("Jump", false);
        var before = snake.transform.position;
        Frames(5);
        Assert.True(body.isKinematic && moving.goBack);
        Assert.NotEqual(before, snake.transform.position);
    }

    [Fact]
    public void PlayerNoiseDropsByOneAfterTenQuietSecondsAndFallsByItsOwnGravity()
    {
        var player = new GameObject("Player");
        var body = player.AddComponent<Rigidbody>();
        var temp = player.AddComponent<PlayerTemp>();
        Engine.Step();
        // Two raises give level 2. The drop to 1 falls between frame 490 and frame 510, and it
        // comes with gravity off but a falling velocity.
        temp.IncreaseNoiseLevel();
        temp.IncreaseNoiseLevel();

        Frames(490);
        Assert.Equal(2, temp.NoiseLevel);
        Frames(20);
        Assert.Equal(1, temp.NoiseLevel);
        Assert.False(body.useGravity);
        Assert.True(body.velocity.y < 0);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LeanTesterReportsATimeoutOnlyWhenTestsAreUnfinished(bool finished)
    {
        // testsFinished is static, so each case sets it before it creates the tester.
        LeanTest.testsFinished = finished;
        new GameObject("Tester").AddComponent<LeanTester>().timeout = 0.05f;
        var output = new StringWriter();
        var console = Console.Out;
        // Output is captured so the report can be searched. It is restored in finally, so a step
        // that throws cannot leave later tests writing into the buffer.
        Console.SetOut(output);
        try
        {
            for (int i = 0; i < 20; i++)
            {
                Engine.Step();
                // Twenty steps 10 ms apart take about 0.2 s of real time, well past the 0.05 s
                // timeout, so only testsFinished decides whether the report appears.
                Thread.Sleep(10);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal(!finished, output.ToString().Contains("<b>Tests timed out!</b>"));
    }
}

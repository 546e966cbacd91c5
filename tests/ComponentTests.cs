/*
 * Tests the game's reusable components one at a time. Each test builds its objects with
 * GameObject, AddComponent and the Build helpers, advances the engine through a GameHost with
 * Wait, WaitFor or Frame, and then asserts the resulting positions, scales, names, sizes or
 * returned objects. Objects whose setup must be complete before they are switched on are built
 * inactive and activated last. Assertions are exact where a component must land on its target, and
 * use ranges where the point reached mid-move depends on where frames fall. WaitFor results are
 * asserted true, so a condition not met within its time limit fails the test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 14: the reusable components, each on objects of its own in a started engine.
/// </summary>
public class ComponentTests
{
    /// <summary>
    /// Compares by the distance between the vectors, allowing 0.001 for the rounding that rotations
    /// and spline sums bring, and prints both vectors when it fails.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// Places a node on the x axis turned 90 degrees about y, so its forward points along +x, the
    /// spline's direction. Start and end are the share of the spline parameter its segment covers,
    /// and the strengths are its incoming and outgoing tangent lengths.
    /// </summary>
    static Transform SplineNode(float x, float start, float end, float inStrength, float outStrength)
    {
        GameObject go = new GameObject("Node");
        go.transform.position = new Vector3(x, 0f, 0f);
        go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        SplineNode node = go.AddComponent<SplineNode>();
        node.start = start;
        node.end = end;
        node.inStrength = inStrength;
        node.outStrength = outStrength;
        return go.transform;
    }

    [Fact]
    public void SplineEvalForLineFindsTheSegmentAndOffsetsTheLanesSideways()
    {
        new GameHost();
        Spline spline = new GameObject("Spline").AddComponent<Spline>();
        // A straight spline along +x: segments of 3 and 7 units, tangents as long as their segments.
        spline.nodes = new[] { SplineNode(0f, 0f, 0.3f, 0f, 3f), SplineNode(3f, 0.3f, 1f, 3f, 7f), SplineNode(10f, 1f, 1f, 7f, 0f) };
        Vector3 pos = Vector3.zero;
        Quaternion rot = Quaternion.identity;
        float a = 0f;

        // 0.65 falls in the middle node's range of 0.3 to 1, at (0.65 − 0.3) / 0.7 = 0.5 of its
        // segment from x = 3 to x = 10. The centre lane (1) therefore lies at 3 + 0.5 × 7 = 6.5, a
        // reports that 0.5, and the rotation faces along +x.
        spline.EvalForLine(0.65f, 1, ref pos, ref rot, ref a);
        AssertNear(new Vector3(6.5f, 0f, 0f), pos);
        Assert.Equal(0.5f, a, 3);
        AssertNear(Vector3.right, rot * Vector3.forward);
        // Lanes 0 and 2 are offset 2.4 units to either side along z, across the +x direction of
        // travel.
        spline.EvalForLine(0.65f, 0, ref pos, ref rot, ref a);
        AssertNear(new Vector3(6.5f, 0f, 2.4f), pos);
        spline.EvalForLine(0.65f, 2, ref pos, ref rot, ref a);
        AssertNear(new Vector3(6.5f, 0f, -2.4f), pos);
        // An out-of-range lane such as −1 is expected to give lane 0's offset.
        spline.EvalForLine(0.65f, -1, ref pos, ref rot, ref a);
        AssertNear(new Vector3(6.5f, 0f, 2.4f), pos);

        // Closed, the last node's segment runs back to the first (no tangents: a straight blend).
        spline.nodes = new[] { SplineNode(0f, 0f, 0.15f, 0f, 0f), SplineNode(3f, 0.15f, 0.5f, 0f, 0f), SplineNode(10f, 0.5f, 1f, 0f, 0f) };
        spline.isClosed = true;
        // With ranges of 0 to 0.15, 0.15 to 0.5 and 0.5 to 1, 0.75 lies halfway through the last
        // node's range, and halfway from x = 10 back to x = 0 is x = 5.
        spline.EvalForLine(0.75f, 1, ref pos, ref rot, ref a);
        AssertNear(new Vector3(5f, 0f, 0f), pos);
        Assert.Equal(0.5f, a, 3);
    }

    [Fact]
    public void AutoMoveToPositionStopsExactlyOnTheTargetAndDisablesItself()
    {
        GameHost game = new GameHost();
        AutoMoveToPosition move = new GameObject("Mover").AddComponent<AutoMoveToPosition>();
        move.m_TranslateX = true;
        move.m_TranslateTarget = new Vector3(5f, 0f, 0f);
        move.m_MoveUnitsPerSecond = new Vector3(10f, 10f, 10f);

        // At 10 units per second a quarter second covers about 2.5 units; the range allows for
        // where frames fall, and y stays 0 because only X is translated.
        game.Wait(0.25f);
        Assert.InRange(move.transform.localPosition.x, 2f, 3f);
        Assert.Equal(0f, move.transform.localPosition.y);
        Assert.True(move.enabled);
        // By 0.75 s an unclamped move would be at 7.5, so an exact 5 shows the mover stopped on
        // the target.
        game.Wait(0.5f);
        Assert.Equal(new Vector3(5f, 0f, 0f), move.transform.localPosition);
        Assert.False(move.enabled);

        // A separate target under a turned, scaled parent moves in its parent's space; the mover stays.
        Transform parent = new GameObject("Parent").transform;
        parent.rotation = Quaternion.Euler(0f, 90f, 0f);
        parent.localScale = new Vector3(2f, 2f, 2f);
        Transform target = new GameObject("Target").transform;
        // Setting parent keeps the target at the origin in world space, so its local position
        // starts at zero.
        target.parent = parent;
        AutoMoveToPosition driver = new GameObject("Driver").AddComponent<AutoMoveToPosition>();
        driver.m_Target = target;
        driver.m_TranslateX = true;
        driver.m_TranslateTarget = new Vector3(5f, 0f, 0f);
        driver.m_MoveUnitsPerSecond = new Vector3(10f, 10f, 10f);
        // The target values are local: (5, 0, 0) under a parent turned 90 degrees and scaled by 2
        // is (0, 0, −10) in world space, so checking localPosition shows the move happened in the
        // parent's space.
        game.Wait(1f);
        Assert.Equal(new Vector3(5f, 0f, 0f), target.localPosition);
        Assert.Equal(Vector3.zero, driver.transform.position);
        Assert.False(driver.enabled);
    }

    [Fact]
    public void MoveElementToPositionSlidesPastTheParentEdgeHidesAndReplays()
    {
        GameHost game = new GameHost();
        RectTransform parent = Build.Ui("Parent", null, 300f, 100f);
        RectTransform element = Build.Ui("Element", parent, 50f, 50f);
        Image image = element.gameObject.AddComponent<Image>();
        MoveElementToPosition move = element.gameObject.AddComponent<MoveElementToPosition>();
        Build.Set(move, "m_image", image);
        move.moveTo = MoveElementToPosition.MoveTo.end;

        // Records the largest x reached while the element is still shown, because it is back at
        // zero once hidden.
        float furthest = 0f;
        Assert.True(game.WaitFor(() =>
        {
            furthest = Mathf.Max(furthest, element.anchoredPosition.x);
            return !image.enabled;
        }, 5f));
        // The parent is 300 wide and the element 50, so the slide has to pass the parent's width
        // but stop within one element width beyond it.
        Assert.InRange(furthest, 300f, 350f);
        Assert.Equal(Vector2.zero, element.anchoredPosition);

        // It stays hidden for at least 2.5 s, shows again within the next second, and half a
        // second after that has started moving right.
        game.Wait(2.5f);
        Assert.False(image.enabled);
        Assert.True(game.WaitFor(() => image.enabled, 1f));
        game.Wait(0.5f);
        Assert.True(element.anchoredPosition.x > 0f);
    }

    [Fact]
    public void AutoScalerFollowsItsCurveFromEnable()
    {
        GameHost game = new GameHost();
        GameObject go = new GameObject("Scaled");
        // Built inactive so that enabling happens only after the curve and duration are set; the
        // scale is then read from the curve's start, 0.
        go.SetActive(false);
        AutoScaler scaler = go.AddComponent<AutoScaler>();
        scaler.m_ScaleCurve = AnimationCurve.Linear(0f, 0f, 1f, 2f);
        scaler.m_Duration = 1f;
        go.SetActive(true);
        Assert.Equal(Vector3.zero, go.transform.localScale);

        // Halfway through a one-second linear curve from 0 to 2 the scale is about 1; after 1.5 s
        // in all it is exactly the end value, 2.
        game.Wait(0.5f);
        Assert.InRange(go.transform.localScale.x, 0.9f, 1.1f);
        game.Wait(1f);
        Assert.Equal(new Vector3(2f, 2f, 2f), go.transform.localScale);
    }

    [Fact]
    public void IdlePunchAnimationPunchesTheScaleOncePerInterval()
    {
        GameHost game = new GameHost();
        IdlePunchAnimation punch = new GameObject("Punched").AddComponent<IdlePunchAnimation>();
        punch.interval = 1f;
        punch.scalePunchForce = new Vector3(0.5f, 0.5f, 0f);
        punch.scalePunchDuration = 0.3f;
        punch.scalePunchVibrato = 10;
        punch.scalePunchElasticity = 1f;
        Transform t = punch.transform;

        // The punch lasts 0.3 s and comes back to the rest scale; the next waits a whole interval.
        for (int interval = 0; interval < 2; interval++)
        {
            // Each round waits 0.9 s at rest and then expects a punch within 0.2 s, near each 1 s
            // mark. In the second round the first punch, 0.3 s long, has already settled back to
            // one.
            game.Wait(0.9f);
            Assert.Equal(Vector3.one, t.localScale);
            Assert.True(game.WaitFor(() => t.localScale != Vector3.one, 0.2f));
        }
    }

    [Fact]
    public void DoorsOpenWhenThePlayerEntersTheScannerAndCloseWhenItLeaves()
    {
        GameHost game = new GameHost();
        Door door = new GameObject("Door").AddComponent<Door>();
        door.m_SlideDistance = 2f;
        door.m_MovementCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        GameObject scanner = new GameObject("Scanner");
        BoxCollider area = scanner.AddComponent<BoxCollider>();
        area.size = new Vector3(4f, 4f, 4f);
        area.isTrigger = true;
        scanner.AddComponent<DoorProximityScanner>().doors = new[] { door };

        GameObject stranger = new GameObject("Stranger");
        stranger.AddComponent<BoxCollider>();
        stranger.AddComponent<Rigidbody>().useGravity = false;
        GameObject player = new GameObject("Player");
        player.layer = LayerMask.NameToLayer("Player");
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>().useGravity = false;
        // A unit box at z = 20 is far outside the scanner's box, which spans −2 to 2 on each axis.
        player.transform.position = new Vector3(0f, 0f, 20f);

        // The stranger sits inside the scanner the whole time, so the door staying shut here shows
        // that only the Player-layer object opens it.
        game.Wait(1.5f);
        Assert.Equal(Vector3.zero, door.transform.position);

        player.transform.position = Vector3.zero;
        // With a linear curve and a 2-unit slide, the door is near x = 1 half a second in; after
        // 1.5 s it is exactly at 2.
        game.Wait(0.5f);
        Assert.InRange(door.transform.position.x, 0.5f, 1.5f);
        game.Wait(1f);
        Assert.Equal(new Vector3(2f, 0f, 0f), door.transform.position);

        player.transform.position = new Vector3(0f, 0f, 20f);
        game.Wait(1.5f);
        Assert.Equal(Vector3.zero, door.transform.position);

        // Leaving while the doors still open: they close once open.
        player.transform.position = Vector3.zero;
        game.Wait(0.3f);
        player.transform.position = new Vector3(0f, 0f, 20f);
        // Three seconds leaves time to finish opening and then close, each of which the steps
        // above show takes no more than 1.5 s.
        game.Wait(3f);
        Assert.Equal(Vector3.zero, door.transform.position);
    }

    [Fact]
    public void ScrollViewContentFitterSizesTheContentToItsRows()
    {
        new GameHost();
        RectTransform view = Build.Ui("View", null, 200f, 50f);
        ScrollViewContentFitter fitter = view.gameObject.AddComponent<ScrollViewContentFitter>();
        RectTransform content = Build.Ui("Content", view, 200f, 50f);
        GridLayoutGroup grid = content.gameObject.AddComponent<GridLayoutGroup>();
        grid.constraintCount = 3;
        grid.cellSize = new Vector2(60f, 100f);
        grid.spacing = new Vector2(10f, 10f);
        for (int i = 0; i < 7; i++)
            Build.Ui("Cell" + i, content, 60f, 100f);
        fitter.m_contentGrid = grid;

        // 7 cells at 3 per row make 3 rows. 330 is 3 × (100 + 10), each row's cell height plus one
        // spacing, and the width stays 200.
        fitter.calculateHeight();
        Assert.Equal(new Vector2(200f, 330f), view.sizeDelta);
    }

    [Fact]
    public void NumberFormatterWritesGermanNumbers()
    {
        // N0 writes no decimals and groups thousands with points, as in German; the second case
        // checks the float overload with a negative value.
        Assert.Equal("1.234.567", NumberFormatter.Format(NumberFormatter.FormatType.N0, 1234567));
        Assert.Equal("-12.000", NumberFormatter.Format(NumberFormatter.FormatType.N0, -12000f));
    }

    [Fact]
    public void ObjectPoolNumbersItsInstancesAndReusesReturnedOnes()
    {
        GameHost game = new GameHost();
        GameObject prefab;
        using (Engine.BuildPrefabs())
            prefab = new GameObject("Coin");
        ObjectPool pool = new GameObject("Pool").AddComponent<ObjectPool>();
        pool.poolObjects = new[] { new ObjectPool.PoolObject { prefab = prefab, preloadedAmount = 2 } };
        // One frame lets the pool preload its two copies as children.
        game.Frame();
        Assert.Equal(2, pool.transform.childCount);

        GameObject first = pool.Instantiate(prefab, new Vector3(1f, 2f, 3f));
        GameObject second = pool.Instantiate(prefab);
        GameObject third = pool.Instantiate(prefab);
        // Names carry a three-digit running number, and the third call needs an instance beyond
        // the two preloaded.
        Assert.Equal(new[] { "Coin(Clone) 001", "Coin(Clone) 002", "Coin(Clone) 003" }, new[] { first.name, second.name, third.name });
        Assert.Equal(new Vector3(1f, 2f, 3f), first.transform.position);

        // Made active and unparented first, so returning it must deactivate it and move it back
        // under the pool; it is then the next one handed out.
        first.SetActive(true);
        first.transform.parent = null;
        Assert.True(pool.Destroy(first));
        Assert.False(first.activeSelf);
        Assert.Same(pool.transform, first.transform.parent);
        Assert.Same(first, pool.Instantiate(prefab));
        // An object the pool never made is refused, and a prefab not listed in poolObjects gives
        // null.
        Assert.False(pool.Destroy(new GameObject("Stranger")));
        using (Engine.BuildPrefabs())
            prefab = new GameObject("Unlisted");
        Assert.Null(pool.Instantiate(prefab));
    }

    [Fact]
    public void AudioPoolReusesASourceOnceItsClipHasFinished()
    {
        GameHost game = new GameHost();
        AudioPool pool = new GameObject("Pool").AddComponent<AudioPool>();
        // Each clip is 4410 samples at 44100 Hz, which is 0.1 s long.
        AudioClip beep = AudioClip.Create("beep", 4410, 1, 44100, false);
        AudioClip boop = AudioClip.Create("boop", 4410, 1, 44100, false);

        AudioSource first = pool.InstantiateAudioSource(beep);
        first.Play();
        // One frame in, the first clip is still playing, so the pool must hand out a second
        // source.
        game.Frame();
        AudioSource second = pool.InstantiateAudioSource(boop);
        second.Play();
        Assert.NotSame(first, second);
        Assert.Null(pool.InstantiateAudioSource(null));

        // After 0.2 s both clips have ended; the first free source is given the new clip, and no
        // third source is added.
        game.Wait(0.2f);
        AudioSource reused = pool.InstantiateAudioSource(boop);
        Assert.Same(first, reused);
        Assert.Same(boop, reused.clip);
        Assert.Equal(2, pool.GetComponents<AudioSource>().Length);

        // A source stopped while playing leaves the running list: once it has expired, a source
        // started after it is still recycled when it finishes.
        AudioPool expiring = new GameObject("Expiring").AddComponent<AudioPool>();
        Build.Set(expiring, "m_timeToLive", 0.5f);
        // The long clip runs 441000 / 44100 = 10 s and the second clip 1 s. At 1.2 s the second
        // has ended and the stopped source is past its 0.5 s time to live, so one source remains
        // and it is the one reused.
        expiring.InstantiateAudioSource(AudioClip.Create("long", 441000, 1, 44100, false)).Play();
        AudioSource after = expiring.InstantiateAudioSource(AudioClip.Create("second", 44100, 1, 44100, false));
        after.Play();
        expiring.StopPoolObject("long");
        game.Wait(1.2f);
        Assert.Same(after, expiring.InstantiateAudioSource(beep));
        Assert.Single(expiring.GetComponents<AudioSource>());
    }

    [Fact]
    public void BuildPanelHintStartsMirroredOffScreenAtItsOwnHeight()
    {
        new GameHost();
        GameObject go = Build.Ui("BuildPanel", null, 1000f, 1400f).gameObject;
        // The panel is wired while inactive and switched on last, and the position is checked
        // right after activation.
        go.SetActive(false);
        UIProjectBuildPanel panel = go.AddComponent<UIProjectBuildPanel>();
        Image hint = Build.Picture(go.transform, "Hint", null, 900f, 300f);
        hint.rectTransform.anchoredPosition = new Vector2(100f, -200f);
        panel.m_projectHintButton = hint.gameObject.AddComponent<Button>();
        RectTransform character = Build.Ui("Character", hint.transform, 300f, 300f, -150f, 40f, 1f);
        Build.Set(panel, "m_projectHintContainer", hint);
        Build.Set(panel, "m_zolliContainer", character);
        Build.Set(panel, "m_speechBubbleImage", Build.Picture(character, "Bubble"));
        go.SetActive(true);

        // The character anchored right: the hint starts one width further left than its mirror.
        Assert.Equal(new Vector2(-1000f, -200f), hint.rectTransform.anchoredPosition);
    }
}

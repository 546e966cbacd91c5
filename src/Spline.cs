using UnityEngine;

/// <summary>
/// Bezier spline with constant speed.
/// <para>Parameterisation is based on arc length.</para>
/// </summary>
[AddComponentMenu("Computation/Spline")]
public class Spline : MonoBehaviour
{
    /// <summary>
    /// Nodes that define the spline
    /// </summary>
    public Transform[] nodes;


    /// <summary>
    /// Is the spline closed?
    /// </summary>
    public bool isClosed;

    /// <summary>
    /// Arc length
    /// </summary>
    public float length;

    /// <summary>
    /// Tension of the spline through the nodes.
    /// </summary>
    public float tension;

    /// <summary>
    /// Control the continuity of the spline through the nodes.
    /// </summary>
    public float continuity;

    /// <summary>
    /// Control the smoothness of the spline through the nodes.
    /// </summary>
    public float bias;

    [Range(3, 5)]
    /// <summary>
    /// Total count of lines to generate side-by-side.
    /// </summary>
    public int lineCount = 3;

    [Range(1, 5)]
    /// <summary>
    /// Offset between split lines.
    /// </summary>
    public float lineOffset = 2.4f;

    /// <summary>
    /// Show sub lines in editor win
    /// </summary>
    public bool showSublines = true;

    /// <summary>
    /// Start spline position
    /// </summary>
    public Vector3 Start
    {
        get { return nodes[0].position; }
    }

    /// <summary>
    /// End spline position
    /// </summary>
    public Vector3 End
    {
        get { return nodes[nodes.Length - 1].position; }
    }

    /// <summary>
    /// Besides drawing, this pass recomputes length, every node's start/end ratios and, for open
    /// splines, the node strengths. Those values are refreshed only while the spline is selected in
    /// the editor.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(0.4f, 0.4f, 0.4f));

        // Only a null array is skipped; everything below reads nodes[0] and each node's
        // SplineNode.
        if (nodes == null)
            return;

        // Holds the previous sample per lane, so each step draws a line from the last point to the
        // new one.
        Vector3[] lines = new Vector3[lineCount];
        //left
        lines[0] = nodes[0].position - 1.0f * nodes[0].right * lineOffset;
        //middle = center
        lines[1] = nodes[0].position;
        //right
        lines[2] = nodes[0].position + 1.0f * nodes[0].right * lineOffset;

        // 500 samples from t = 0.002 up to 1; the start point comes from the node position set
        // above.
        for (int i = 1; i <= 500; i++)
        {
            float _a = ((float) i / 500f);
            // Receives the segment-local ratio from Eval, used to blend the two nodes' vertical
            // offsets.
            float t = 0f;

            Vector3 pos = Vector3.zero;
            Quaternion rot = Quaternion.identity;
            Eval(_a, ref pos, ref rot, ref t);

            float _c = 0;

            SplineNode _node_1 = null;
            SplineNode _node_2 = null;
            // Both nodes' verticalOffsets need at least three entries, one per drawn lane.
            GetNodes(_a, ref _node_1, ref _node_2);
            
            // left
            if (showSublines)
            {
                var o = pos - 1.0f * (rot * Vector3.right) * lineOffset +
                        rot * Vector3.up * Mathf.Lerp(_node_1.verticalOffsets[0], _node_2.verticalOffsets[0], t);
                // Red intensity grows with distance from the world origin; e.g. with length 1000,
                // a point 4 units out gives 4 * 500 / 2000 = 1.
                _c = o.magnitude * 500f / (length * 2f);
                Gizmos.color = new Color(_c, 0f, 0f, 1f);
                Gizmos.DrawLine(lines[0], o);
                lines[0] = o;
            }

            //middle = center
            {
                var o1 = pos + rot * Vector3.up * Mathf.Lerp(_node_1.verticalOffsets[1], _node_2.verticalOffsets[1], t);
                _c = o1.magnitude * 500f / (length * 2f);
                Gizmos.color = new Color(_c, 0f, 0f, 1f);
                Gizmos.DrawLine(lines[1], o1);
                lines[1] = o1;
            }

            // right
            if (showSublines)
            {
                var o2 = pos + 1.0f * (rot * Vector3.right) * lineOffset +
                         rot * Vector3.up * Mathf.Lerp(_node_1.verticalOffsets[2], _node_2.verticalOffsets[2], t);
                _c = o2.magnitude * 500f / (length * 2f);
                Gizmos.color = new Color(_c, 0f, 0f, 1f);
                Gizmos.DrawLine(lines[2], o2);
                lines[2] = o2;
            }
        }

        // patch our numbers
        {
            // This runs after the drawing, so the lines above use the ratios from the previous
            // pass. Each segment is measured as 100 straight chords; _starts[k] is the running
            // length at node k.
            float _len = 0f;
            float[] _starts = new float[nodes.Length];
            _starts[0] = 0f;

            // A closed spline adds the segment from the last node back to the first.
            for (int _idx = 0; _idx < nodes.Length - 1 + (isClosed ? 1 : 0); _idx++)
            {
                Vector3 _prev = nodes[_idx].position;

                for (int i = 1; i <= 100; i++)
                {
                    float _a = ((float) i / 100f);

                    Vector3 _cur = Eval(_idx, _a);

                    _len += Vector3.Distance(_prev, _cur);

                    _prev = _cur;
                }

                // The closing segment only adds to the total; it has no node to start at.
                if (_idx < (_starts.Length - 1))
                    _starts[_idx + 1] = _len;
            }

            length = _len;

            // Ratios are fractions of the total length, and each node's end equals the next node's
            // start. E.g. segments of 30 and 70 give [0, 0.3], [0.3, 1] and [1, 1] for the last
            // node.
            for (int i = 0; i < nodes.Length; i++)
            {
                if (i == 0)
                {
                    nodes[i].GetComponent<SplineNode>().start = 0f;
                }
                else
                {
                    nodes[i].GetComponent<SplineNode>().start = (_starts[i]/length);
                }

                if (i < nodes.Length - 1)
                {
                    nodes[i].GetComponent<SplineNode>().end = (_starts[i+1]/length);
                }
                else
                {
                    nodes[i].GetComponent<SplineNode>().end = 1f;
                }
            }

            // Each node leaves with the length of its own segment and arrives with that of the
            // previous one, so without overrides the first node's inStrength and the last node's
            // outStrength are 0.
            if (!isClosed)
            {
                _len = 0f;

                for (int i = 0; i < nodes.Length; i++)
                {
                    if (!nodes[i].GetComponent<SplineNode>().overrideStrength)
                    {
                        nodes[i].GetComponent<SplineNode>().inStrength = _len;

                        nodes[i].GetComponent<SplineNode>().outStrength = length*(nodes[i].GetComponent<SplineNode>().end - nodes[i].GetComponent<SplineNode>().start);
                    }

                    // Kept for the next node's inStrength even when this node keeps its own strengths.
                    _len = length*(nodes[i].GetComponent<SplineNode>().end - nodes[i].GetComponent<SplineNode>().start);
                }
            }
        }
    }

    /// <summary>
    /// Position in segment _idx at local ratio _t. Closed splines wrap the index; open ones clamp
    /// it, so an index past the end evaluates the last node against itself.
    /// </summary>
    Vector3 Eval(int _idx, float _t)
    {
        SplineNode _node_1 = null;
        SplineNode _node_2 = null;

        if (isClosed)
        {
            _node_1 = nodes[_idx % nodes.Length].GetComponent<SplineNode>();
            _node_2 = nodes[(_idx + 1) % nodes.Length].GetComponent<SplineNode>();
        }
        else
        {
            _node_1 = nodes[Mathf.Clamp(_idx, 0, nodes.Length - 1)].GetComponent<SplineNode>();
            _node_2 = nodes[Mathf.Clamp(_idx + 1, 0, nodes.Length - 1)].GetComponent<SplineNode>();
        }

        Vector3 _p1 = _node_1.transform.position;
        Vector3 _p2 = _node_2.transform.position;
        // Tangents point along each node's forward axis; tension 1 or continuity -1 makes them
        // zero.
        Vector3 _lt = (1f - tension)*(1f + continuity)*_node_1.transform.forward*_node_1.outStrength;
        Vector3 _at = (1f - tension)*(1f + continuity)*_node_2.transform.forward*_node_2.inStrength;
        return cubicInterp(_p1, _lt, _p2, _at, _t);
    }

    /// <summary>
    /// Must pick the same nodes and tangents as Eval(int, float) to stay its derivative.
    /// </summary>
    Vector3 EvalDerivative(int _idx, float _t)
    {
        SplineNode _node_1 = null;
        SplineNode _node_2 = null;

        if (isClosed)
        {
            _node_1 = nodes[_idx%nodes.Length].GetComponent<SplineNode>();
            _node_2 = nodes[(_idx + 1)%nodes.Length].GetComponent<SplineNode>();
        }
        else
        {
            _node_1 = nodes[Mathf.Clamp(_idx, 0, nodes.Length - 1)].GetComponent<SplineNode>();
            _node_2 = nodes[Mathf.Clamp(_idx + 1, 0, nodes.Length - 1)].GetComponent<SplineNode>();
        }

        Vector3 _p1 = _node_1.transform.position;
        Vector3 _p2 = _node_2.transform.position;
        Vector3 _lt = (1f - tension)*(1f + continuity)*_node_1.transform.forward*_node_1.outStrength;
        Vector3 _at = (1f - tension)*(1f + continuity)*_node_2.transform.forward*_node_2.inStrength;
        return cubicInterpDerivative(_p1, _lt, _p2, _at, _t);
    }

    /// <summary>
    /// Same node and tangent rule as Eval(int, float).
    /// </summary>
    Vector3 EvalSecondDerivative(int _idx, float _t)
    {
        SplineNode _node_1 = null;
        SplineNode _node_2 = null;

        if (isClosed)
        {
            _node_1 = nodes[_idx%nodes.Length].GetComponent<SplineNode>();
            _node_2 = nodes[(_idx + 1)%nodes.Length].GetComponent<SplineNode>();
        }
        else
        {
            _node_1 = nodes[Mathf.Clamp(_idx, 0, nodes.Length - 1)].GetComponent<SplineNode>();
            _node_2 = nodes[Mathf.Clamp(_idx + 1, 0, nodes.Length - 1)].GetComponent<SplineNode>();
        }

        Vector3 _p1 = _node_1.transform.position;
        Vector3 _p2 = _node_2.transform.position;
        Vector3 _lt = (1f - tension)*(1f + continuity)*_node_1.transform.forward*_node_1.outStrength;
        Vector3 _at = (1f - tension)*(1f + continuity)*_node_2.transform.forward*_node_2.inStrength;
        return cubicInterpSecondDerivative(_p1, _lt, _p2, _at, _t);
    }

    /// <summary>
    /// Hermite spline interpolation
    /// </summary>
    /// <param name="_p1">Start position</param>
    /// <param name="_leaveTan">Leave tangent</param>
    /// <param name="_p2">End position</param>
    /// <param name="_arriveTan">Arrive tangent</param>
    /// <param name="_a">Parameterisation value [0-1]</param>
    /// <returns>Position on the spline</returns>
    Vector3 cubicInterp(Vector3 _p1, Vector3 _leaveTan, Vector3 _p2, Vector3 _arriveTan, float _a)
    {
        // Hermite basis: h1 + h2 = 1 blends the end points, h3 and h4 weight the tangents. _a = 0
        // gives _p1, _a = 1 gives _p2.
        float _asq = _a*_a;
        float _acu = _asq*_a;
        float _h1 = 2f*_acu - 3f*_asq + 1f;
        float _h2 = -2f*_acu + 3f*_asq;
        float _h3 = _acu - 2f*_asq + _a;
        float _h4 = _acu - _asq;

        return _h1*_p1 + _h3*_leaveTan + _h4*_arriveTan + _h2*_p2;
    }

    /// <summary>
    /// Hermite spline derivative
    /// </summary>
    /// <param name="_p1">Start position</param>
    /// <param name="_leaveTan">Leave tangent</param>
    /// <param name="_p2">End position</param>
    /// <param name="_arriveTan">Arrive tangent</param>
    /// <param name="_a">Parameterisation value [0-1]</param>
    /// <returns>Derivative at _a</returns>
    Vector3 cubicInterpDerivative(Vector3 _p1, Vector3 _leaveTan, Vector3 _p2, Vector3 _arriveTan, float _a)
    {
        // Coefficients of the differentiated basis in _a², _a and 1; at _a = 0 the derivative
        // equals _leaveTan.
        Vector3 _c3 = 6f*_p1 + 3f*_leaveTan + 3f*_arriveTan - 6f*_p2;
        Vector3 _c2 = -6f*_p1 - 4f*_leaveTan - 2f*_arriveTan + 6f*_p2;
        Vector3 _c1 = _leaveTan;
        float _asq = _a*_a;
        return _c3*_asq + _c2*_a + _c1;
    }

    /// <summary>
    /// Hermite spline second derivative
    /// </summary>
    /// <param name="_p1">Start position</param>
    /// <param name="_leaveTan">Leave tangent</param>
    /// <param name="_p2">End position</param>
    /// <param name="_arriveTan">Arrive tangent</param>
    /// <param name="_a">Parameterisation value [0-1]</param>
    /// <returns>Second derivative at _a</returns>
    Vector3 cubicInterpSecondDerivative(Vector3 _p1, Vector3 _leaveTan, Vector3 _p2, Vector3 _arriveTan, float _a)
    {
        // Derivative of the quadratic above, so the squared coefficient doubles.
        Vector3 _c3 = 12f*_p1 + 6f*_leaveTan + 6f*_arriveTan - 12f*_p2;
        Vector3 _c2 = -6f*_p1 - 4f*_leaveTan - 2f*_arriveTan + 6f*_p2;
        return _c3*_a + _c2;
    }

    /// <summary>
    /// Maps a global ratio, clamped to [0, 1], to a segment index and writes the local ratio to _a.
    /// A closed spline also scans its closing segment from the last node; if none contains _t,
    /// segment 0 with _a = 0 is returned.
    /// </summary>
    int GetPart(float _t, ref float _a)
    {
        SplineNode _node = null;

        float _ct = Mathf.Clamp(_t, 0.0f, 1.0f);

        _a = 0f;

        for (int i = 0; i < nodes.Length - 1 + (isClosed ? 1 : 0); i++)
        {
            _node = nodes[i].GetComponent<SplineNode>();

            if (_ct <= _node.end)
            {
                // E.g. a segment spanning [0.3, 1] and _ct = 0.65 gives _a = 0.5.
                _a = Mathf.InverseLerp(_node.start, _node.end, _ct);
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Finds the two nodes bounding _t, with the same wrap or clamp rule as Eval(int, float).
    /// </summary>
    void GetNodes(float _t, ref SplineNode _node1, ref SplineNode _node2)
    {
        float _a = 0f;

        int _sel = GetPart(_t, ref _a);

        if (isClosed)
        {
            _node1 = nodes[_sel%nodes.Length].GetComponent<SplineNode>();
            _node2 = nodes[(_sel + 1)%nodes.Length].GetComponent<SplineNode>();
        }
        else
        {
            _node1 = nodes[Mathf.Clamp(_sel, 0, nodes.Length - 1)].GetComponent<SplineNode>();
            _node2 = nodes[Mathf.Clamp(_sel + 1, 0, nodes.Length - 1)].GetComponent<SplineNode>();
        }
    }

    /// <summary>
    /// Eval spline; used for editor
    /// </summary>
    /// <param name="_t">[0-1]</param>
    /// <param name="_pos">Position reference</param>
    /// <param name="_rot">Rotation reference</param>
    /// <param name="_a">Modified or actual length fetched from here</param>
    public void Eval(float _t, ref Vector3 _pos, ref Quaternion _rot, ref float _a)
    {
        // Outputs stay unchanged if a null node entry comes first or _t is beyond every node's
        // end.
        SplineNode _node = null;

        for (int i = 0; i < nodes.Length; i++)
        {
            if (nodes[i] == null)
                return;

            _node = nodes[i].GetComponent<SplineNode>();

            // This loop only checks that some node covers _t; the segment itself comes from
            // GetPart.
            if (_t <= _node.end)
            {
                int _sel = GetPart(_t, ref _a);

                _pos = Eval(_sel, _a);

                SplineNode _node_1 = null;
                SplineNode _node_2 = null;
                GetNodes(_t, ref _node_1, ref _node_2);

                // Faces along the tangent, with up blended between the nodes' up axes by the local
                // ratio. LookRotation needs a non-zero derivative to give a direction.
                _rot = Quaternion.LookRotation(EvalDerivative(_sel, _a), Vector3.Lerp(_node_1.transform.up,
                    _node_2.transform.up,
                    _a));

                break;
            }
        }
    }

    /// <summary>
    /// Get distance for position.
    /// </summary>
    /// <param name="_position">The position</param>
    /// <returns>Ratio on the closed looping track</returns>
    public float Distance(float _position)
    {
        return float.PositiveInfinity;
    }

    /// <summary>
    /// Get position
    /// </summary>
    /// <param name="_position">The position</param>
    /// <param name="_pos">The form position</param>
    /// <returns>True if position is on the spline</returns>
    public bool Position(Vector3 _position, out float _pos)
    {
        // Samples each segment as 21 chords and returns the first spot, in node order, where the
        // plane through _position facing along the chord meets it. The closing segment of a closed
        // spline is not searched.
        _pos = 0f;

        // foreach node
        for (int i = 0; i < nodes.Length - 1; i++)
        {
            SplineNode _node = nodes[i].GetComponent<SplineNode>();

            // foreach interval
            for (int q = 0; q < 21; q++)
            {
                // get our normalized interval ratios
                float _r1 = (float) (q)/21f;
                float _r2 = (float) (q + 1)/21f;

                Vector3 _p1 = Eval(i, _r1);
                Vector3 _p2 = Eval(i, _r2);

                // plane
                Plane _plane = new Plane((_p2 - _p1).normalized, _position);

                // check for plane levels
                if (Mathf.Abs(_plane.GetDistanceToPoint(_p1)) < Mathf.Epsilon)
                {
                    // Local ratio mapped into the node's global range, e.g. range [0.2, 0.6] and
                    // 0.5 give 0.4.
                    _pos = _node.start + _r1*(_node.end - _node.start);
                    return true;
                }

                if (Mathf.Abs(_plane.GetDistanceToPoint(_p2)) < Mathf.Epsilon)
                {
                    _pos = _node.start + _r2*(_node.end - _node.start);
                    return true;
                }

                // check for both points lie on opposite sides of the plane
                // if so, we have two points on a line we must transform into a position
                // value
                if (!_plane.SameSide(_p1, _p2))
                {
                    // The ray runs from _p1 along the chord, so _enter is the distance along it to
                    // the plane.
                    Ray _ray = new Ray(_p1, _plane.normal);

                    // check for ray intersection
                    float _enter = 0f;
                    if (_plane.Raycast(_ray, out _enter))
                    {
                        // scale between [0, 1]
                        float _scaleVar = (_enter)/(_p2 - _p1).magnitude;

                        // E.g. a chord of length 2 with _enter 0.5 lands a quarter of the way from
                        // _r1 to _r2.
                        _pos = _node.start + (_r1 + (_r2 - _r1)*_scaleVar)*(_node.end - _node.start);

                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Eval spline and shift the position sideways onto the given line.
    /// </summary>
    /// <param name="_t">[0-1]</param>
    /// <param name="line">Line index</param>
    /// <param name="_pos">Position reference</param>
    /// <param name="_rot">Rotation reference</param>
    /// <param name="_a">Modified or actual length fetched from here</param>
    public void EvalForLine(float _t, int line, ref Vector3 _pos, ref Quaternion _rot, ref float _a)
    {
        line = Mathf.Clamp(line, 0, lineCount);
        Eval(_t, ref _pos, ref _rot, ref _a);
        // Integer division picks the centre index: with lineCount 3, lines 0, 1 and 2 sit at -1, 0
        // and +1 lineOffset.
        _pos = _pos + _rot * Vector3.right * (float) (line - lineCount / 2) * lineOffset;
    }

    /// <summary>
    /// Eval spline and shift the position sideways onto the given line,
    /// including the half steps between lines.
    /// </summary>
    /// <param name="_t">[0-1]</param>
    /// <param name="line">Line index</param>
    /// <param name="maxLines">Total count of lines including intermediate ones</param>
    /// <param name="_pos">Position reference</param>
    /// <param name="_rot">Rotation reference</param>
    /// <param name="_a">Modified or actual length fetched from here</param>
    public void EvalForLineIntermediate(float _t, int line, int maxLines, ref Vector3 _pos, ref Quaternion _rot, ref float _a)
    {
        line = Mathf.Clamp(line, 0, maxLines);
        Eval(_t, ref _pos, ref _rot, ref _a);
        // Steps are half a lineOffset: with maxLines 5, lines 0 to 4 sit at -1, -0.5, 0, 0.5 and 1
        // lineOffset.
        _pos = _pos + _rot * Vector3.right * ((line - (int) (maxLines / 2f)) / 2f) * lineOffset;
    }
}

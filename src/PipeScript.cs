/*
 * Builds a torus-segment pipe mesh out of quads, attaches it to the end of another pipe, and
 * schedules item placement on it. Generate clears the mesh and then fills vertices, triangles, UVs
 * and normals in that order, because triangles and UVs follow the vertex layout. It then hides the
 * current child items and, when asked, starts a delayed coroutine that has a random generator of
 * the given level fill the pipe. The mesh is only created in Awake, so Generate must run after
 * Awake. AlignWith reads the previous pipe's curve angle, so that pipe must already be generated.
 */
using System.Collections;
using UnityEngine;

public class PipeScript : MonoBehaviour
{

    private int[] triangle_;

    private float curve_angle_;
    private float relative_rotation_;
    public float pipe_radius_;
    public float ring_distance_;
    [SerializeField] private float lateTime_ = 1;
    [SerializeField] private float curve_radius_ = 1f;

    [SerializeField] private int curve_segment_count_ = 20;
    public int pipe_segment_count_ = 100;

    [SerializeField] private LevelManager levelManager_;
    private PipeItemGenerator[] generators_;

    private Mesh mesh_;

    private Vector3[] vertices_;
    private Vector2[] uv_;

    public float CurveRadius
    {
        get
        {
            return curve_radius_;
        }
    }
    public float CurveAngle
    {
        get
        {
            return curve_angle_;
        }
    }
    public float RelativeRotation
    {
        get
        {
            return relative_rotation_;
        }
    }
    public int CurveSegmentCount
    {
        get
        {
            return curve_segment_count_;
        }
    }

    /// <summary>
    /// u is the angle along the curve and v the angle around the tube, both in radians; u = 0 lies
    /// on the +Y axis at CurveRadius, and the tube's cross-section extends along Z.
    /// </summary>
    private Vector3 GetPointOnTorus(float u, float v)
    {
        Vector3 p;
        float r = curve_radius_ + pipe_radius_ * Mathf.Cos(v);
        p.x = r * Mathf.Sin(u);
        p.y = r * Mathf.Cos(u);
        p.z = pipe_radius_ * Mathf.Sin(v);
        return p;
    }

    private void CreateFirstQuadRing(float u)
    {
        float v = 2f * Mathf.PI / pipe_segment_count_;

        Vector3 vertexA = GetPointOnTorus(0f, 0f);
        Vector3 vertexC = GetPointOnTorus(u, 0f);
        // Each pipe segment gets its own four vertices, two at u = 0 and two at u, at angles
        // (i-1)·v and i·v around the tube; quads share positions but never indices.
        for (int i = 1, ti = 0; i <= pipe_segment_count_; i++, ti += 4)
        {
            vertices_[ti] = vertexA;
            vertices_[ti + 1] = vertexA = GetPointOnTorus(0f, i * v);
            vertices_[ti + 2] = vertexC;
            vertices_[ti + 3] = vertexC = GetPointOnTorus(u, i * v);
        }
    }

    private void CreateQuadRing(float u, int i)
    {
        float v = 2f * Mathf.PI / pipe_segment_count_;
        int ringOffset = pipe_segment_count_ * 4;

        Vector3 vertex = GetPointOnTorus(u, 0f);
        for (int t = 1; t <= pipe_segment_count_; t++, i += 4)
        {
            // The near edge is copied from slots +2 and +3 of the same quad one ring back, so the
            // previous ring must already be filled.
            vertices_[i] = vertices_[i - ringOffset + 2];
            vertices_[i + 1] = vertices_[i - ringOffset + 3];
            vertices_[i + 2] = vertex;
            vertices_[i + 3] = vertex = GetPointOnTorus(u, t * v);
        }
    }

    private void SetVertices()
    {
        // One quad of four vertices per pipe segment per curve segment, e.g. 100 × 20 × 4 = 8000.
        vertices_ = new Vector3[pipe_segment_count_ * curve_segment_count_ * 4];
        // Arc length becomes radians: ring_distance_ 0.2 and curve_radius_ 4 give u = 0.05, and 20
        // segments make curve_angle_ 1 rad ≈ 57.3°.
        float u = ring_distance_ / curve_radius_;
        curve_angle_ = u * curve_segment_count_ * Mathf.Rad2Deg;
        CreateFirstQuadRing(u);
        int ringOffset = pipe_segment_count_ * 4;

        // Ring t (t ≥ 2) ends at angle t·u and starts at index (t-1)·ringOffset, because the first
        // ring fills the indices below ringOffset.
        for (int t = 2, i = ringOffset; t <= curve_segment_count_; t++, i += ringOffset)
        {
            CreateQuadRing(t * u, i);
        }
        mesh_.vertices = vertices_;
    }

    private void SetTriangles()
    {
        triangle_ = new int[pipe_segment_count_ * curve_segment_count_ * 6];
        for (int t = 0, v = 0; t < triangle_.Length; t += 6, v += 4)
        {
            // Two triangles per quad, (v, v+2, v+1) and (v+1, v+2, v+3), following the vertex
            // order of the quad rings.
            triangle_[t] = v;
            triangle_[t + 1] = triangle_[t + 4] = v + 2;
            triangle_[t + 2] = triangle_[t + 3] = v + 1;
            triangle_[t + 5] = v + 3;
        }
        mesh_.triangles = triangle_;
    }

    public void AlignWith(PipeScript pipe)
    {
        // The integer Random.Range excludes its upper bound, so with 20 curve segments and 100
        // pipe segments the roll is 0° to 68.4° in steps of 3.6°.
        relative_rotation_ = Random.Range(0, curve_segment_count_) * 360f / pipe_segment_count_;
        transform.SetParent(pipe.transform, false);
        transform.localPosition = Vector3.zero;
        // From the previous pipe's origin, turn back by its curve angle to reach its last ring.
        transform.localRotation =
            Quaternion.Euler(0f, 0f, -pipe.curve_angle_);
        // Step out to the previous tube's centre, roll about it, then step back in by this pipe's
        // radius so the two tubes meet.
        transform.Translate(0f, pipe.curve_radius_, 0f);
        transform.Rotate(relative_rotation_, 0f, 0f);
        transform.Translate(0f, -curve_radius_, 0f);
        // SetParent keeps the world pose by default, so the pipe stays put while it moves to the
        // previous pipe's parent.
        transform.SetParent(pipe.transform.parent);
        transform.localScale = Vector3.one;
    }

    //===========
    //生成  補正    
    //===========
    public void Generate(bool withItem = true, int currentLevel = 0)
    {
        mesh_.Clear();
        SetVertices();
        SetTriangles();
        SetUV();
        mesh_.RecalculateNormals();

        //===================
        //ステップ等の床を消す
        //===================
        for (int i = 0; i < transform.childCount; i++)
        {
            // Each child, and each child of the child's first child, is hidden and loses its
            // animator controller, so every child needs at least one child of its own.
            transform.GetChild(i).gameObject.SetActive(false);
            GameObject normal = transform.GetChild(i).GetChild(0).gameObject;
            if (normal.transform.childCount > 0)
            {
                for (int id = 0; id < normal.transform.childCount; id++)
                {
                    normal.transform.GetChild(id).gameObject.SetActive(false);
                    var animator = normal.transform.GetChild(id).GetComponent<Animator>();
                    if (animator != null)
                    {
                        normal.transform.GetChild(id).GetComponent<Animator>().runtimeAnimatorController = null;
                    }
                }
            }
        }

        if (withItem)
        {
            StartCoroutine(WaitCreateEnemy(currentLevel)); //物体の出現を遅らせる。これでやらないとちゃんと後ろに配置できないし、タグが不十分でエラーを呼ぶ
        }

    }

    private void EnemyGenerate(int currentLevel)
    {
        // The level needs at least one generator; one is picked at random to fill this pipe.
        generators_ = levelManager_.level_data_[currentLevel].itemGenerator_;
        generators_[Random.Range(0, generators_.Length)].GenerateItem(this);
    }

    private IEnumerator WaitCreateEnemy(int currentLevel)
    {
        yield return new WaitForSeconds(lateTime_);
        EnemyGenerate(currentLevel);
    }

    private void SetUV()
    {
        uv_ = new Vector2[vertices_.Length];
        for (var i = 0; i < vertices_.Length; i += 4)
        {
            // Each quad maps the whole texture: x runs around the tube and y runs along the curve.
            uv_[i] = Vector2.zero;
            uv_[i + 1] = Vector2.right;
            uv_[i + 2] = Vector2.up;
            uv_[i + 3] = Vector2.one;
        }
        mesh_.uv = uv_;
    }

    private void SetUV(short picture_horizontal_size, byte pipe_segment_count)
    {
        uv_ = new Vector2[vertices_.Length];         //頂点座標の数だけ用意する。

        float time = picture_horizontal_size / pipe_segment_count;

        for (var i = 0; i < (curve_segment_count_ * 4); i += 4)  //4つでひとまとまり
        {
            for (var j = 0; j < pipe_segment_count_; j++)
            {

                uv_[i + (curve_segment_count_ * 4) * j] = new Vector2((((time * j) % picture_horizontal_size) / picture_horizontal_size), 0);

                uv_[i + (curve_segment_count_ * 4) * j + 1] = new Vector2((((((time * j) % picture_horizontal_size) / picture_horizontal_size) + ((picture_horizontal_size / pipe_segment_count))) / picture_horizontal_size), 0);

                uv_[i + (curve_segment_count_ * 4) * j + 2] = new Vector2((((time * j) % picture_horizontal_size) / picture_horizontal_size), 1);

                uv_[i + (curve_segment_count_ * 4) * j + 3] = new Vector2((((((time * j) % picture_horizontal_size) / picture_horizontal_size) + ((picture_horizontal_size / pipe_segment_count))) / picture_horizontal_size), 1);

            }

        }
        mesh_.uv = uv_;
    }

    private void Awake()
    {
        // The mesh is made once here; Generate clears and refills it.
        GetComponent<MeshFilter>().mesh = mesh_ = new Mesh();
        mesh_.name = "Pipe";     //メッシュ生成
    }


}

/*
 * Debug drawing and physics helpers. DbgLine3dDisp, DbgMatrixDisp and DbgCircle emit
 * immediate-mode GL lines. None of them sets a material; DbgGraphicInit builds a vertex-colour
 * line material and DbgMaterialGet hands it to the caller. The last three methods act on every
 * CharacterJoint or Rigidbody found in the scene.
 */
using UnityEngine;

/*
GameModeGame_Dbg()
Awake()
DbgGraphicInit()
DbgMaterialGet()
DbgLine3dDisp()
DbgMatrixDisp()
DbgCircle()
DbgAllJointCut()
DbgAllRigidBodyCut()
DbgAllRigidBodyKinematicOn()
*/

public class GameModeGame_Dbg : MonoBehaviour {

    /// <summary>
    /// Number of points, and so of segments, in a DbgCircle.
    /// </summary>
    public enum DBG_CIRCLE
    {
        DIV = 16,
    }

    private Math script_math;
    private GameModeGame script_game;
    Material dbg_mat;
    bool init_flg = false;

    Material tmp_mat;
    Ray tmp_ray;

    float rrr;

    public GameModeGame_Dbg(){
    }

	void Awake () {
        script_math = Camera.mainCamera.GetComponent<Math>();
        script_game = GameObject.Find("ScriptGame").GetComponent<GameModeGame>();
	}

    /// <summary>
    /// Builds the material from inline ShaderLab: alpha blended, no culling, no depth writes, ZTest
    /// Less, colour from the per-vertex colour that GL.Color sets.
    /// </summary>
    public void DbgGraphicInit()
    {
        //shader
        this.dbg_mat = new Material("Shader \"Lines/Color\" {" +
            "SubShader {" +
               "    Pass {" +
               "        Blend SrcAlpha OneMinusSrcAlpha" +
               "       Cull Off" +
               "       ZWrite Off" +
               "       ZTest Less" +
               "       Fog { Mode Off }" +
               "       BindChannels {" +
               "           Bind \"Vertex\", vertex" +
               "           Bind \"Color\", color" +
               "       }"
             + "} } }"
        );

        this.dbg_mat.hideFlags = HideFlags.HideAndDontSave;
        this.dbg_mat.shader.hideFlags = HideFlags.HideAndDontSave;
    }

    public Material DbgMaterialGet()
    {
        return this.dbg_mat;
    }

    public void DbgLine3dDisp(Vector3 v0, Vector3 v1, float r, float g, float b)
    {
        GL.Begin(GL.LINES);
        GL.Color(new Color(r, g, b, 1.0f));
        GL.Vertex3(v0.x, v0.y, v0.z);
        GL.Vertex3(v1.x, v1.y, v1.z);
        GL.End();
    }

    public void DbgMatrixDisp(Vector3 v, Matrix4x4 m)
    {
        // Draws the matrix's first three columns as red, green and blue lines from v, so each line
        // is as long as its column and translation is ignored.
        Vector3 tmp;
        //x
        tmp.x = v.x + m.m00;
        tmp.y = v.y + m.m10;
        tmp.z = v.z + m.m20;
        this.DbgLine3dDisp(v, tmp, 1f, 0f, 0f);

        //y
        tmp.x = v.x + m.m01;
        tmp.y = v.y + m.m11;
        tmp.z = v.z + m.m21;
        this.DbgLine3dDisp(v, tmp, 0f, 1f, 0f);

        //z
        tmp.x = v.x + m.m02;
        tmp.y = v.y + m.m12;
        tmp.z = v.z + m.m22;
        this.DbgLine3dDisp(v, tmp, 0f, 0f, 1f);
    }

    public void DbgCircle(Vector3 pos, float rad, float r, float g, float b)
    {
        Vector3[] tmp_p = new Vector3[(int)DBG_CIRCLE.DIV];

        Vector3 vc,tmp;
        vc.x = tmp.x = pos.x;
        vc.y = tmp.y = pos.y;
        vc.z = tmp.z = pos.z;

        // The start point lies rad along +z from pos; CalcRot360 takes the centre, this point and
        // each index's angle.
        tmp.z = tmp.z + rad;

        for (int i = 0; i < (int)DBG_CIRCLE.DIV; ++i)
        {
            // 360 / 16 = 22.5 degrees apart, so the 16 points go once round.
            script_math.CalcRot360(vc, tmp, 360f / (int)DBG_CIRCLE.DIV * i, out tmp_p[i]);
        }
        for (int i = 0; i < (int)DBG_CIRCLE.DIV - 1; ++i)
        {
            this.DbgLine3dDisp(tmp_p[i], tmp_p[i + 1], r, g, b);
        }
        // Closing segment from the last point to the first: 15 in the loop plus this one make 16.
        this.DbgLine3dDisp(tmp_p[(int)DBG_CIRCLE.DIV - 1], tmp_p[0], r, g, b);
    }

    //全ジョイントを切断
    public void DbgAllJointCut()
    {
        // Destroy takes effect at the end of the frame, so the joints remain until then.
        CharacterJoint[] tmp = FindObjectsOfType( typeof( CharacterJoint ) ) as CharacterJoint[];
        
        foreach( CharacterJoint chara in tmp ) {
            Destroy( chara );
        }
    }

    //全rigidbodyを切断
    public void DbgAllRigidBodyCut()
    {
        Rigidbody[] tmp = FindObjectsOfType(typeof (Rigidbody)) as Rigidbody[];

        foreach (Rigidbody chara in tmp)
        {
            Destroy(chara);
        }
    }

    //全rigidbodyをkinematicオン
    public void DbgAllRigidBodyKinematicOn()
    {
        Rigidbody[] tmp = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];

        foreach (Rigidbody chara in tmp)
        {
            // Bodies stay in place but forces no longer move them.
            chara.isKinematic = true;
        }
    }
}

/*
 * Merges the child meshes under this object into a few combined meshes that share one texture
 * atlas. At start, every child texture is packed into a 2048-square atlas and each mesh's UVs are
 * moved into its atlas rectangle. Meshes are then grouped by shader name, with one combined child
 * object and one material per group. UpdateCombine-tagged children form separate groups that
 * Update recombines every frame so their movement shows; other groups are combined once, and
 * NoCombine children stay out. The steps share the arrays below and must run in the order
 * UpdateCombine calls them.
 */
using UnityEngine;

public class CombineModel : MonoBehaviour {

	/// <summary>
	/// Textures gathered for packing. Index i matches m_Rects[i], the rectangle PackTextures
	/// returns for that texture.
	/// </summary>
	private Texture2D[] m_AtlasTexturesRes = null;
	private Texture2D m_AtlasTexture;
	private Rect[] m_Rects;
	private MeshFilter[] m_MeshFilters;
	/// <summary>
	/// These hold the source filters and their CombineInstance slots for each shader group. Row j
	/// of both arrays has the same length and order, and m_ModelMatList[j] renders that group.
	/// </summary>
	private MeshFilter[][] m_MeshFiltersList;
	private CombineInstance[][] m_CombineList;
	private Material[] m_ModelMatList;
	/// <summary>
	/// Same layout as the three arrays above, but built only from UpdateCombine-tagged children.
	/// </summary>
	private MeshFilter[][] m_UpdateMeshFiltersList;
	private CombineInstance[][] m_UpdateCombineList;
	private Material[] m_UpdateModelMatList;
	/// <summary>
	/// When set, the tag checks that keep NoCombine and UpdateCombine children out of the static
	/// groups take effect; both setup methods set it first.
	/// </summary>
	private bool m_bCombineCheck;
	private MeshFilter[] m_CombineMeshFilter;
	private MeshFilter[] m_UpdateCombineMeshFilter;
	/// <summary>
	/// Shared empty mesh placed in a slot whose filter or parent is tagged NoCombine. Slot counts
	/// stay fixed while that part drops out of the result. CombineInit creates it, so it must run
	/// before the per-frame combine.
	/// </summary>
	private Mesh m_EmptyMesh;

	// Use this for initialization
	void Start () {
		UpdateCombine();
	}
	
	// Update is called once per frame
	void Update () {
		// Returns at once while m_UpdateCombineList is null.
		CombineMeshUpdate();
	}

	/// <summary>
	/// 動きなしの結合
	/// </summary>
	private void NotUpdateCombine(){
		m_bCombineCheck = true;
		CombineMeshTexture();
		ChangeMeshUV();
		MaterialNumCheck();
		CombineInit();
		CombineMeshUpdate();
	}

	/// <summary>
	/// 動きありの結合
	/// </summary>
	private void UpdateCombine(){
		m_bCombineCheck = true;
		// The atlas must exist before ChangeMeshUV reads m_Rects and before grouping assigns it as
		// each group's texture. CombineInit precedes UpdateCombineInit because it creates
		// m_EmptyMesh.
		CombineMeshTexture();
		ChangeMeshUV();
		MaterialNumCheck();
		UpdateMaterialNumCheck();
		CombineInit();
		UpdateCombineInit();
	}

	/// <summary>
	/// すべてのメッシュフィルタを非表示に
	/// </summary>
	private void AllModelHide(){
		if(m_MeshFilters==null){
			m_MeshFilters = (MeshFilter[])gameObject.GetComponentsInChildren<MeshFilter>();
		}
		
		// Only renderers whose material has a main texture are hidden, the same ones
		// CombineMeshTexture packs.
		foreach(MeshFilter mf in m_MeshFilters){
			if(mf.GetComponent<Renderer>().material && mf.GetComponent<Renderer>().material.mainTexture){
				mf.GetComponent<Renderer>().enabled = false;
			}
		}
	}

	/// <summary>
	/// テクスチャの結合
	/// </summary>
	private void CombineMeshTexture(){
		// PackTextures resizes this atlas to fit, within the 2048 limit passed below.
		m_AtlasTexture = new Texture2D(2048, 2048);
		
		if(m_MeshFilters==null){
			m_MeshFilters = (MeshFilter[])gameObject.GetComponentsInChildren<MeshFilter>();
		}			
		m_AtlasTexturesRes = new Texture2D[m_MeshFilters.Length];
		int i = 0;
		foreach(MeshFilter mf in m_MeshFilters){
			if(mf.GetComponent<Renderer>().material && mf.GetComponent<Renderer>().material.mainTexture){
				// The as-cast yields null for a main texture that is not a Texture2D. i counts
				// only textured filters, and the resize trims the unused tail.
				m_AtlasTexturesRes[i] = mf.GetComponent<Renderer>().material.mainTexture as Texture2D;
				i++;
			}
		}
		System.Array.Resize(ref m_AtlasTexturesRes, i);
		// With zero padding, packed textures touch each other. The returned rectangles are in 0..1
		// UV units, in packing order.
		m_Rects = m_AtlasTexture.PackTextures(m_AtlasTexturesRes, 0, 2048);
	}

	/// <summary>
	/// meshのUVを変更
	/// </summary>
	private void ChangeMeshUV(){
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer rs in renderers){
			if(m_bCombineCheck && rs.gameObject.tag=="NoCombine"){
				continue;
			}
			if(rs.material){
				// Stays 0 when no packed texture has this renderer's texture name, so such meshes
				// map into the first rectangle. Matching is by name, so textures sharing a name
				// share the first match.
				int textureNum = 0;
				for(int j=0;j<m_AtlasTexturesRes.Length;j++){
					if(rs.material.mainTexture && m_AtlasTexturesRes[j].name==rs.material.mainTexture.name){
						textureNum = j;
						break;
					}
				}
				
				MeshFilter mf = rs.gameObject.GetComponent<MeshFilter>();
				if(mf){
					Vector2[] uv = new Vector2[mf.mesh.uv.Length];
					Vector2 textureRectStart = new Vector2(m_Rects[textureNum].x, m_Rects[textureNum].y);
					Vector2 textureRectSize = new Vector2(m_Rects[textureNum].width, m_Rects[textureNum].height);
					for (int j = 0; j < mf.mesh.uv.Length; j++){
						// Each UV is squeezed into the middle 98.4% of its rectangle, 0.8% in from
						// each edge, away from neighbouring textures. Example: with rectangle x
						// 0.5 and width 0.25, u 0 becomes 0.502 and u 1 becomes 0.748.
						float uvcorrection = 0.008f;
						float uvkeisu = 1 - uvcorrection * 2;
						
						float resultx = textureRectStart.x + textureRectSize.x * uvcorrection + mf.mesh.uv[j].x * textureRectSize.x * uvkeisu;
						float resulty = textureRectStart.y + textureRectSize.y * uvcorrection + mf.mesh.uv[j].y * textureRectSize.y * uvkeisu;
						
						// Tiled UVs outside 0..1 land past the rectangle, and these loops wrap
						// them back in steps of 0.992 of its size. In the example, u 2 gives
						// 0.994, and one step of 0.248 brings it to 0.746.
						while (resultx > textureRectStart.x + textureRectSize.x)
							resultx -= (textureRectSize.x * (uvcorrection + uvkeisu));
						
						while (resultx < textureRectStart.x)
							resultx += (textureRectSize.x * (uvcorrection + uvkeisu));
						
						while (resulty > textureRectStart.y + textureRectSize.y)
							resulty -= (textureRectSize.y * (uvcorrection + uvkeisu));
						
						while (resulty < textureRectStart.y)
							resulty += (textureRectSize.y * (uvcorrection + uvkeisu));
						
						uv[j] = new Vector2(resultx, resulty);
					}
					mf.mesh.uv = uv;
				}
			}
		}
	}

	/// <summary>
	/// マテリアル数の確認
	/// </summary>
	private void MaterialNumCheck(){
		int listnum = 0;
		// Room for 10 distinct shaders; an eleventh would index past these arrays. The first
		// material seen for a shader becomes the whole group's material.
		int[] materialNumArray = new int[10];
		Material[] materialList = new Material[10];
		if(m_MeshFilters==null){
			m_MeshFilters = (MeshFilter[])gameObject.GetComponentsInChildren<MeshFilter>();
		}
		
		bool bListInFlag = true;
		foreach(MeshFilter mf in m_MeshFilters){
			// CombineInit applies this same skip rule and shader match, so it fills exactly the
			// row lengths counted here.
			if(m_bCombineCheck && (mf.gameObject.tag=="NoCombine" || mf.gameObject.tag=="UpdateCombine")){
				continue;
			}
			if(mf.GetComponent<Renderer>().material && mf.GetComponent<Renderer>().material.shader){
				bListInFlag = true;
				for(int j=0;j<listnum;j++){
					if(materialList[j].shader.name==mf.GetComponent<Renderer>().material.shader.name){
						materialNumArray[j]++;
						bListInFlag = false;
					}
				}
				if(bListInFlag){
					//リストになかった場合
					materialList[listnum] = mf.GetComponent<Renderer>().material;
					materialNumArray[listnum]++;
					listnum++;					
				}
			}
		}
		m_MeshFiltersList = new MeshFilter[listnum][];
		m_CombineList = new CombineInstance[listnum][];
		m_ModelMatList = new Material[listnum];
		
		for(int i=0;i<m_ModelMatList.Length;i++){
			m_ModelMatList[i] = materialList[i];
			// The group's material now samples the atlas, matching the remapped UVs.
			m_ModelMatList[i].mainTexture = m_AtlasTexture;
			m_MeshFiltersList[i] = new MeshFilter[materialNumArray[i]];
			m_CombineList[i] = new CombineInstance[materialNumArray[i]];
		}
	}

	/// <summary>
	/// マテリアル数の確認(動的結合)
	/// </summary>
	private void UpdateMaterialNumCheck(){
		int listnum = 0;
		int[] materialNumArray = new int[10];
		Material[] materialList = new Material[10];
		if(m_MeshFilters==null){
			m_MeshFilters = (MeshFilter[])gameObject.GetComponentsInChildren<MeshFilter>();
		}
		
		bool bListInFlag = true;
		foreach(MeshFilter mf in m_MeshFilters){
			// Unlike MaterialNumCheck, this keeps only UpdateCombine-tagged children.
			if(m_bCombineCheck && mf.gameObject.tag!="UpdateCombine"){
				continue;
			}
			if(mf.GetComponent<Renderer>().material && mf.GetComponent<Renderer>().material.shader){
				bListInFlag = true;
				for(int j=0;j<listnum;j++){
					if(materialList[j].shader.name==mf.GetComponent<Renderer>().material.shader.name){
						materialNumArray[j]++;
						bListInFlag = false;
					}
				}
				if(bListInFlag){
					//リストになかった場合
					materialList[listnum] = mf.GetComponent<Renderer>().material;
					materialNumArray[listnum]++;
					listnum++;					
				}
			}
		}
		
		m_UpdateMeshFiltersList = new MeshFilter[listnum][];
		m_UpdateCombineList = new CombineInstance[listnum][];
		m_UpdateModelMatList = new Material[listnum];
		
		for(int i=0;i<m_UpdateModelMatList.Length;i++){
			m_UpdateModelMatList[i] = materialList[i];
			m_UpdateModelMatList[i].mainTexture = m_AtlasTexture;
			m_UpdateMeshFiltersList[i] = new MeshFilter[materialNumArray[i]];
			m_UpdateCombineList[i] = new CombineInstance[materialNumArray[i]];
		}
	}

	/// <summary>
	/// 合成初期化
	/// </summary>
	private void CombineInit(){
		GameObject[] combineObj = new GameObject[m_MeshFiltersList.Length];
		m_CombineMeshFilter = new MeshFilter[m_MeshFiltersList.Length];
		for(int i=0;i<m_MeshFiltersList.Length;i++){
			// One child per shader group, parented here so it moves with this object, each
			// starting with an empty mesh.
			combineObj[i] = new GameObject();
			combineObj[i].transform.parent = transform;
			combineObj[i].name = "Model_Mat_"+i;
			combineObj[i].AddComponent<MeshFilter>();
			combineObj[i].AddComponent<MeshRenderer>();
			combineObj[i].GetComponent<MeshFilter>().mesh = new Mesh();
			MeshRenderer meshRenderer = combineObj[i].GetComponent<MeshRenderer>();
			meshRenderer.material = m_ModelMatList[i];
			m_CombineMeshFilter[i] = combineObj[i].GetComponent<MeshFilter>();
		}
		int[] materialNumArray = new int[m_MeshFiltersList.Length];
		foreach(MeshFilter mf in m_MeshFilters){
			for(int j=0;j<m_MeshFiltersList.Length;j++){
				if(m_bCombineCheck && (mf.gameObject.tag=="NoCombine" || mf.gameObject.tag=="UpdateCombine")){
					continue;
				}
				// Source renderers are disabled so each part is drawn only through its combined
				// mesh.
				mf.gameObject.GetComponent<Renderer>().enabled = false;
				if(mf.GetComponent<Renderer>().material.shader.name==m_ModelMatList[j].shader.name){
					// A filter takes the next free slot of the group whose shader name matches.
					// CombineMesh later replaces the mesh placed here.
					m_CombineList[j][materialNumArray[j]].mesh = mf.mesh;
					m_MeshFiltersList[j][materialNumArray[j]] = mf;
					materialNumArray[j]++;
				}
			}
		}
		m_EmptyMesh = new Mesh();
		// Static groups are combined only this once.
		CombineMesh();
	}

	/// <summary>
	/// 合成初期化(動的結合)
	/// </summary>
	private void UpdateCombineInit(){
		// Same setup for the UpdateCombine groups, but with no initial combine; Update fills these
		// meshes.
		GameObject[] combineObj = new GameObject[m_UpdateMeshFiltersList.Length];
		m_UpdateCombineMeshFilter = new MeshFilter[m_UpdateMeshFiltersList.Length];
		for(int i=0;i<m_UpdateMeshFiltersList.Length;i++){
			combineObj[i] = new GameObject();
			combineObj[i].transform.parent = transform;
			combineObj[i].name = "UpdateModel_Mat_"+i;
			combineObj[i].AddComponent<MeshFilter>();
			combineObj[i].AddComponent<MeshRenderer>();
			combineObj[i].GetComponent<MeshFilter>().mesh = new Mesh();
			MeshRenderer meshRenderer = combineObj[i].GetComponent<MeshRenderer>();
			meshRenderer.material = m_UpdateModelMatList[i];
			m_UpdateCombineMeshFilter[i] = combineObj[i].GetComponent<MeshFilter>();
		}
		int[] materialNumArray = new int[m_UpdateMeshFiltersList.Length];
		foreach(MeshFilter mf in m_MeshFilters){
			for(int j=0;j<m_UpdateMeshFiltersList.Length;j++){
				if(m_bCombineCheck && mf.gameObject.tag!="UpdateCombine"){
					continue;
				}
				mf.gameObject.GetComponent<Renderer>().enabled = false;
				if(mf.GetComponent<Renderer>().material.shader.name==m_UpdateModelMatList[j].shader.name){
					m_UpdateCombineList[j][materialNumArray[j]].mesh = mf.mesh;
					m_UpdateMeshFiltersList[j][materialNumArray[j]] = mf;
					materialNumArray[j]++;
				}
			}
		}
	}

	/// <summary>
	/// メッシュの合成
	/// </summary>
	private void CombineMesh(){
		int listnum = 0;
		int combinenum=0;
		if(m_CombineList==null){
			return;
		}
		foreach(MeshFilter[] mfLists in m_MeshFiltersList){
			if(combinenum>=m_CombineList.Length){break;}
			
			listnum = 0;
			foreach(MeshFilter mf in mfLists){	
				if(listnum>=m_CombineList[combinenum].Length){break;}
				if(mf.tag=="NoCombine" || mf.transform.parent.tag=="NoCombine"){
					m_CombineList[combinenum][listnum].mesh = m_EmptyMesh;
				}else{
					m_CombineList[combinenum][listnum].mesh = mf.mesh;
				}
				// Vertices are baked with each source's world matrix, and the combined child's own
				// transform is applied on top when drawn.
				m_CombineList[combinenum][listnum].transform = mf.transform.localToWorldMatrix;
				listnum++;
			}
			// Rebuilds the group's mesh from all of its slots.
			m_CombineMeshFilter[combinenum].mesh.CombineMeshes(m_CombineList[combinenum]);
			combinenum++;
		}
	}

	/// <summary>
	/// メッシュの合成(動的結合)
	/// </summary>
	private void CombineMeshUpdate(){
		int listnum = 0;
		int combinenum=0;
		if(m_UpdateCombineList==null){
			return;
		}
		foreach(MeshFilter[] mfLists in m_UpdateMeshFiltersList){
			if(combinenum>=m_UpdateCombineList.Length){break;}
			
			listnum = 0;
			foreach(MeshFilter mf in mfLists){	
				if(listnum>=m_UpdateCombineList[combinenum].Length){break;}
				if(mf.tag=="NoCombine" || mf.transform.parent.tag=="NoCombine"){
					m_UpdateCombineList[combinenum][listnum].mesh = m_EmptyMesh;
				}else{
					m_UpdateCombineList[combinenum][listnum].mesh = mf.mesh;
				}
				// Maps each source into the combined object's local space, so the result lines up
				// in the world whatever that object's transform. Rebuilding every frame follows
				// the sources' current poses.
				m_UpdateCombineList[combinenum][listnum].transform = m_UpdateCombineMeshFilter[combinenum].transform.worldToLocalMatrix * mf.transform.localToWorldMatrix;
				listnum++;
			}
			m_UpdateCombineMeshFilter[combinenum].mesh.CombineMeshes(m_UpdateCombineList[combinenum]);
			combinenum++;
		}
	}
}

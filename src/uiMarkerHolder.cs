/*
 * Places a screen-space group of markers over a hex each frame. It projects a point above the hex
 * onto the main canvas, clamps it inside the canvas edges, and switches the grid between a single
 * row and a single column at the edges. Children are shown once the hex is revealed and hidden
 * otherwise. m_HexLand must be set by other code before anything is drawn. Start caches the
 * RectTransform that LateUpdate moves.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiMarkerHolder : MonoBehaviour
{
    public GridLayoutGroup m_LayoutGroup;

    [System.NonSerialized]
    public HexLand m_HexLand;

    [System.NonSerialized]
    public int m_MarkerCount;

    /// <summary>
    /// Canvas units to lift the group when players stand in the hex, scaled by Screen.height over
    /// canvas height.
    /// </summary>
    public float m_PortraitOffset = 100;

    /// <summary>
    /// Records whether children were already activated, so they are switched on once per reveal
    /// rather than every frame.
    /// </summary>
    protected bool m_HexLandLastReveal;
    protected RectTransform m_RectTransform;

    public virtual void Start()
    {
        m_RectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Uses the same height rule as LateUpdate, except that the fallback height is 0 instead of the
    /// ping height. Timer markers always sit at the hex position. This requires m_HexLand to be
    /// set.
    /// </summary>
    public Vector3 GetWorldPos()
    {
        float z = 0;
        if (!(this is uiMarkerTimer))
        {
            if (m_HexLand.GetPOI() && !m_HexLand.GetPOI().m_Hidden ||
                m_HexLand.m_PlayersInHex.Count > 0)
            {
                z = VisualParams.Instance.m_MarkerHeightGeneric;
            }
        }
        return m_HexLand.transform.position + new Vector3(0f, z, 0f);
    }

    public virtual void LateUpdate()
    {
        // Unity's object test treats an unset or destroyed HexLand as false, which falls through
        // to hiding the children.
        if (m_HexLand && m_HexLand.m_IsRevealed)
        {
            // Assume we're dealing with a QuestMarker.
            float height = uiQuestMarkerManager.Instance.m_PingMarkerHeight;

            // If it's not a timer marker...
            if (!(this is uiMarkerTimer))
            {
                // If there's a POI, or if a player is on this HexLand...
                if (m_HexLand.GetPOI() && !m_HexLand.GetPOI().m_Hidden || m_HexLand.m_PlayersInHex.Count > 0)
                {
                    // ...set height to standard markerHeight, which will put it in same position as player portraits of IPs.
                    height = VisualParams.Instance.m_MarkerHeightGeneric;
                }
                // Otherwise, keep it at uiQuestMarkerManager.PingMarkerHeight.

            }
            Vector3 worldPos = m_HexLand.transform.position + new Vector3(0f, height, 0f);

            Vector3 _vpos = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(worldPos);
            if( _vpos.z <= 0 )
            {
                // when the marker is behind the player's camera,
                // the screen position is flipped so bring the marker
                // infront of the camera, on a clip plane
                Vector3 hitPos = OverworldCamera.Instance.m_Planes[ 4 ].ClosestPointOnPlane( worldPos );
                // The projected point is moved along the camera's forward direction to the near
                // clip distance plus 1, so that it lands in front of the camera.
                _vpos = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint( hitPos + OverworldCamera.Instance.transform.forward *
                                                                               ( OverworldCamera.Instance.m_Camera.nearClipPlane + 1f ) );
            }

            Vector3 anchoredPos;
            // Converts the 0 to 1 viewport position to centre-origin canvas units. For example,
            // width 1920 and viewport x 0.75 give 1440 minus 960, which is 480.
            anchoredPos.x = FTKUI.Instance.m_MainCanvas.rect.width * _vpos.x - FTKUI.Instance.m_MainCanvas.rect.width / 2f;
            anchoredPos.y = FTKUI.Instance.m_MainCanvas.rect.height * _vpos.y - FTKUI.Instance.m_MainCanvas.rect.height / 2f;
            anchoredPos.z = 0;

            if (m_HexLand.m_PlayersInHex.Count > 0)
            {
                // For example, screen height 1080 and canvas height 540 give a factor of 2, so an
                // offset of 100 lifts the group by 200.
                anchoredPos.y += m_PortraitOffset * (Screen.height / FTKUI.Instance.m_MainCanvas.rect.height);
            }

            float markerBoundX = FTKUI.Instance.m_MainCanvas.rect.width * 0.5f;
            float markerBoundY = FTKUI.Instance.m_MainCanvas.rect.height * 0.5f;

            bool needSpacingX = false;
            bool needSpacingY = false;

            // Past the half-width, x is pulled inside by the boundary margin. With width 1920, an
            // x of 1200 becomes 960 minus boundary.x.
            if (anchoredPos.x > markerBoundX)
            {
                needSpacingX = true;
                anchoredPos.x = markerBoundX - VisualParams.Instance.m_QuestMarkerBoundary.x;
            }
            else if (anchoredPos.x < -markerBoundX)
            {
                needSpacingX = true;
                anchoredPos.x = -markerBoundX + VisualParams.Instance.m_QuestMarkerBoundary.x;
            }

            // The top edge also reserves the top border, so the group is kept further below the
            // top than above the bottom.
            if (anchoredPos.y > markerBoundY - VisualParams.Instance.m_QuestMarkerTopBorder)
            {
                needSpacingY = true;
                anchoredPos.y = markerBoundY - VisualParams.Instance.m_QuestMarkerTopBorder - VisualParams.Instance.m_QuestMarkerBoundary.y;
            }
            else if (anchoredPos.y < -markerBoundY)
            {
                needSpacingY = true;
                anchoredPos.y = -markerBoundY + VisualParams.Instance.m_QuestMarkerBoundary.y;
            }

            // At a left or right edge the markers stack in one column, with corner spacing if the
            // vertical clamp also applied. Away from the sides they line up in one row.
            if (needSpacingX)
            {
                if (needSpacingY)
                {
                    m_LayoutGroup.spacing = VisualParams.Instance.m_QuestMarkerSpacingCorner;
                    m_LayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                    m_LayoutGroup.constraintCount = 1;
                }
                else
                {
                    m_LayoutGroup.spacing = VisualParams.Instance.m_QuestMarkerSpacingVert;
                    m_LayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                    m_LayoutGroup.constraintCount = 1;
                }
            }
            else
            {
                m_LayoutGroup.spacing = VisualParams.Instance.m_QuestMarkerSpacingNormal;
                m_LayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                m_LayoutGroup.constraintCount = 1;
            }

            m_RectTransform.localPosition = anchoredPos;
            if (m_HexLandLastReveal == false)
            {
                m_HexLandLastReveal = true;
                foreach (Transform t in transform)
                {
                    t.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // While the hex is unrevealed or unset, the children are deactivated every frame and
            // the flag is reset so that the next reveal turns them back on.
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(false);
            }
            m_HexLandLastReveal = false;
        }
    }
}

/*
 * Turns incoming byte packets into a live scene. Each Update takes the packet list that
 * UDPReceive's flipFlop flag selects and reads the first byte of each non-empty packet as an
 * operation code. That code either clears the scene, creates one object, or hands the rest of the
 * packet to an existing object by its index in one of four lists. Created objects are tagged so
 * DeleteAll can find them, and group objects are kept on a stack so that objects created while a
 * group is open are parented under it. After all packets are handled the list is cleared and the
 * flag toggled, and every fade-out object then processes its colours once per frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// One reader shared by every packet; its array and position are reset before each packet, and
    /// objects read their frame data from it in ReadData.
    /// </summary>
    private IxdeviaDataProcessor ixdeviaDataProcessor = new IxdeviaDataProcessor();

    /// <summary>
    /// Objects are addressed by the index from their create packet; slots never created stay null,
    /// so every access checks for null.
    /// </summary>
    private List<ObjectSimple> objectSimpleList = new List<ObjectSimple> ();
    private List<ObjectSimpleFadeOut> objectSimpleFadeOutList = new List<ObjectSimpleFadeOut> ();
    private List<ObjectComplex> objectComplexList = new List<ObjectComplex>();
    private List<ObjectMatrix> objectMatrixList = new List<ObjectMatrix>();
    
    /// <summary>
    /// Open groups: a model 68 packet pushes a new empty object, a model 69 packet pops it, and the
    /// top is the parent for anything created in between.
    /// </summary>
    private Stack<GameObject> dummyObjects = new Stack<GameObject>();
    
    /// <summary>
    /// Most recent standalone multi-LED fixture; the next model 76 packet with the second flag bit
    /// attaches to it and sets this back to null.
    /// </summary>
    private FixtureMultiLED lastFixtureMultiLED=null;
    /// <summary>
    /// Most recent moving head, which each model 81 ring is attached to; it changes only with a new
    /// moving head or DeleteAll.
    /// </summary>
    private FixtureMovingHead lastFixtureMovingHead=null;

    [SerializeField] VisualizerUIController m_visualizerUIController;
    
    [SerializeField] VisualizerGlobals m_vg;

    /// <summary>
    /// Stores obj at a fixed index, padding the list with nulls as needed; position 3 in an empty
    /// list leaves three null slots followed by obj. An existing entry at that position is
    /// overwritten. The non-generic IList lets one method serve all four typed lists.
    /// </summary>
    private void AddToList(System.Collections.IList list, int position, ObjectBase obj)
    {
        // Frame data addresses objects with an unsigned 16-bit index.
        if (position < 0 || position > ushort.MaxValue)
        {
            return;
        }
        while (list.Count <= position)
        {
            list.Add(null);
        }
        list[position] = obj;
    }                    

    private void Start()
    {
        m_vg.LoadObjects();
        // Fog changes from the visualizer UI are written straight to the shared globals.
        m_visualizerUIController.OnFogChange += (float value) => m_vg.FogLevel = value;
    }

    private void Update()
    {
        UDPReceive udp_receive = this.gameObject.GetComponent<UDPReceive>();
        List<List<byte>> aux;

        int index = 0, x, y;
        byte operationType = 0;

        // flipFlop true reads arrayFlop and false reads arrayFlip; the other list is not touched
        // this frame.
        if (udp_receive.flipFlop)
        {
            aux = udp_receive.arrayFlop;
        }
        else
        {
            aux = udp_receive.arrayFlip;
        }
        List<XY> tmpXYList = new List<XY>();
        foreach (List<byte> data in aux)
        {
            if (data.Count > 0)
            {
                this.ixdeviaDataProcessor.array = data;

                // Position 0 is the operation byte; otherwise the reader's position would carry
                // over from the previous packet.
                this.ixdeviaDataProcessor.ResetTo(0);

                /* Operations:
                    33: mapped pixels of the last objectmatrix
                    42: delete all
                    43: create object
                    49: set values of objectsimple
                    50: set values of objectcomplex
                    51: set values of objectmatrix
                    */
                
                operationType = this.ixdeviaDataProcessor.ReadByte();

                switch (operationType)
                {
                 case 42: //delete all
                    DeleteAll();
                    break;
                 case 43: //create object
                    CreateObject();
                    break;
                 case 33:
                    // Mapped pixels go to the last entry of the matrix list, which is the highest
                    // index created and not necessarily the newest object; AddToList never leaves
                    // a null at the end, so that entry is set.
                    if (this.objectMatrixList.Count > 0) {
                        // A 4-byte and a 2-byte field are skipped unread before the coordinate
                        // pairs.
                        this.ixdeviaDataProcessor.ReadUnsignedInteger();
                        this.ixdeviaDataProcessor.ReadUnsignedSmallInteger();
                        tmpXYList.Clear();
                        // At most 250 pairs of 16-bit coordinates are read; a pair with 9999 in
                        // either coordinate ends the list early and is not added.
                        for (int j = 0; j < 250; j++) {
                            x = this.ixdeviaDataProcessor.ReadUnsignedSmallInteger();
                            y = this.ixdeviaDataProcessor.ReadUnsignedSmallInteger();
                            if (x == 9999 || y == 9999) {
                                break;
                            }
                            XY element = new XY(x, y);
                            tmpXYList.Add(element);
                        }
                        this.objectMatrixList[this.objectMatrixList.Count-1].AddMappedPixels(tmpXYList);
                    }
                    break;
                 case 49: //set values of objectsimple
                    index = this.ixdeviaDataProcessor.ReadUnsignedSmallInteger();
                    // The same index is looked up in both the simple and the fade-out list, so the
                    // packet reaches whichever list holds an object there; the Count check keeps
                    // indexes past the end from throwing, and 16-bit reads are never negative.
                    if (this.objectSimpleList.Count > index && this.objectSimpleList[index] != null) {
                        this.objectSimpleList[index].ReadData(this.ixdeviaDataProcessor);
                    }
                    if (this.objectSimpleFadeOutList.Count > index && this.objectSimpleFadeOutList[index] != null) {
                        this.objectSimpleFadeOutList[index].ReadData(this.ixdeviaDataProcessor);
                    }
                    break;
                 case 50: //set values of objectcomplex
                    index = this.ixdeviaDataProcessor.ReadUnsignedSmallInteger();
                    if (this.objectComplexList.Count > index && this.objectComplexList[index] != null) {
                        this.objectComplexList[index].ReadData(this.ixdeviaDataProcessor);
                    }
                    break;
                 case 51: //set values of objectmatrix
                    index = this.ixdeviaDataProcessor.ReadUnsignedSmallInteger();
                    if (this.objectMatrixList.Count > index && this.objectMatrixList[index] != null) {
                        this.objectMatrixList[index].ReadData(this.ixdeviaDataProcessor);
                    }
                    break;
                default:
                    break;
                }
            }

        }
        // Emptied so its packets are not handled again, then the flag is flipped so the next frame
        // reads the other list.
        aux.Clear();
        udp_receive.flipFlop = !udp_receive.flipFlop;

        // Runs every frame, even when no packet arrived.
        foreach (ObjectSimpleFadeOut item in objectSimpleFadeOutList)
        {
            if (item != null) {
                item.ProcessColors();
            }            
        }
    }

    private void DeleteAll() {
        // Only objects given the Ixdevia tag at the end of CreateObject are destroyed; everything
        // else in the scene stays.
        foreach (var go in FindObjectsByType<GameObject>(FindObjectsSortMode.None)) {
            if (go.tag=="Ixdevia") {
                Destroy(go);
            }
        }
        objectSimpleList.Clear();
        objectSimpleFadeOutList.Clear();
        objectComplexList.Clear();
        objectMatrixList.Clear();
        m_vg.fogLights.Clear();
        // The open-group stack and both attach targets are reset too, so a later packet cannot
        // nest in or attach to a destroyed object.
        dummyObjects.Clear();
        lastFixtureMultiLED = null;
        lastFixtureMovingHead = null;
    }

    private void CreateObject()
    {
        GameObject gobj = null;
        
        // Byte 0 is the operation code; the create record starts at byte 1 with a 4-byte field
        // that is skipped.
        ixdeviaDataProcessor.ResetTo(1);

        ixdeviaDataProcessor.ReadUnsignedInteger();
        // List slot the new object takes, used again by later 49, 50 and 51 packets; AddToList
        // ignores values outside 0 to 65535.
        int index = ixdeviaDataProcessor.ReadUnsignedInteger();
        byte modelId = ixdeviaDataProcessor.ReadByte();

        // Scale and position are in ten-thousandths of a unit, so 10000 is 1.0.
        int scale_x = ixdeviaDataProcessor.ReadSignedInteger();
        int scale_y = ixdeviaDataProcessor.ReadSignedInteger();
        int scale_z = ixdeviaDataProcessor.ReadSignedInteger();

        // X is negated, so a position_x field of 15000 places the object at x = -1.5.
        int position_x = -ixdeviaDataProcessor.ReadSignedInteger();
        int position_y = ixdeviaDataProcessor.ReadSignedInteger();
        int position_z = ixdeviaDataProcessor.ReadSignedInteger();

        // Rotations are signed tenths of a degree.
        int rotation_x = ixdeviaDataProcessor.ReadSignedSmallInteger();
        int rotation_y = ixdeviaDataProcessor.ReadSignedSmallInteger();
        int rotation_z = ixdeviaDataProcessor.ReadSignedSmallInteger();

        // Colour is used only for primitives marked setColorOpaque; distance and intensity go to
        // the spot-style fixtures.
        byte red = ixdeviaDataProcessor.ReadByte();
        byte green = ixdeviaDataProcessor.ReadByte();
        byte blue = ixdeviaDataProcessor.ReadByte();
        byte dist = ixdeviaDataProcessor.ReadByte();
        byte intensity = ixdeviaDataProcessor.ReadByte();

        // Eight parameters whose meaning depends on modelId below.
        int param1 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
        int param2 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
        int param3 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
        int param4 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
        int param5 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
        int param6 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
        int param7 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
        int param8 = ixdeviaDataProcessor.ReadUnsignedSmallInteger();
        // A name field of up to 30 bytes is read and dropped; nothing after it is read.
        ixdeviaDataProcessor.ReadString(30);

        
        // applyTransforms is turned off for accessories whose placement is handled through their
        // host fixture.
        bool setColorOpaque = false;
        bool applyTransforms = true;

        switch (modelId)
        {

            case 66:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.Brut1], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                FixtureBrut fb1 = new FixtureBrut(gobj, this.m_vg, dist, intensity, param1, param2);
                AddToList(this.objectSimpleFadeOutList, index, fb1);
                break;
            case 67:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.LEDRound2], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                FixtureLEDRoundExt fled = new FixtureLEDRoundExt(gobj, this.m_vg, dist, intensity);
                AddToList(this.objectComplexList, index, fled);
                break;
            case 68:
                // Opens a group: an empty object at the origin with unit scale and no rotation.
                gobj = new GameObject();
                scale_x = 10000;
                scale_y = 10000;
                scale_z = 10000;
                rotation_x=0;
                rotation_y=0;
                rotation_z=0;
                break;
            case 69:
                // Closes the innermost group: it moves to this packet's position and then takes
                // its scale and rotation below. Because its children were parented while it sat at
                // the origin unrotated, they end up placed relative to the group's final
                // transform. With no open group nothing happens.
                if (this.dummyObjects.Count>0) {
                    gobj = this.dummyObjects.Pop();
                    gobj.transform.position = new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f);
                }
                break;
            case 70:
                gobj = Instantiate(m_vg.objPrimitive[ObjectsPrimitive.Pyramid], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                
                setColorOpaque = true;
                break;
            case 71:
                // This fixture, like those for 72, 74, 78, 86 and 87, is built while at the origin
                // and only then moved to its position.
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.MovingPanelRound1], new Vector3(0f, 0f, 0f), Quaternion.identity);
                FixtureMovingPanelRound fmpr1 = new FixtureMovingPanelRound(gobj, this.m_vg, param1, param2, param3 > 0, param4 > 0, param5, (byte)param6, (byte)param7, param8 != 1);
                gobj.transform.position = new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f);
                AddToList(this.objectMatrixList, index, fmpr1);
                break;
            case 72:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.MovingPanel1], new Vector3(0f, 0f, 0f), Quaternion.identity);
                FixtureMovingPanel fmp1 = new FixtureMovingPanel(gobj, this.m_vg, param1, param2, param3 > 0, param4 > 0, param5, (byte)param6, (byte)param7,param8 != 1 );
                gobj.transform.position = new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f);
                AddToList(this.objectMatrixList, index, fmp1);
                break;
            case 73:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.Scan1], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                FixtureScan fs1 = new FixtureScan(gobj, this.m_vg, dist, intensity);
                AddToList(this.objectComplexList, index, fs1);
                // The scanner is turned a further 180 degrees about Y.
                rotation_y+=1800;
                break;
            case 74:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.PanelZ1], new Vector3(0f, 0f, 0f), Quaternion.identity);
                FixturePanelZ fpz1 = new FixturePanelZ(gobj, this.m_vg, param1, param2, param3 > 0, param4 > 0, param5,false);
                gobj.transform.position = new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f);
                AddToList(this.objectMatrixList, index, fpz1);
                break;
            case 75:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.LEDRect2], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                FixtureLEDRectExt fler= new FixtureLEDRectExt(gobj, this.m_vg, dist, intensity);
                AddToList(this.objectComplexList, index, fler);
                break;

            case 76:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.Panel1], new Vector3(0f, 0f, 0f), Quaternion.identity);
                
                // param8 bit 0 adds the panel, bit 1 makes this an accessory of the previous
                // standalone multi-LED, and bit 2 marks it as the back side; param8 6 is a back
                // accessory without a panel.
                bool add_panel = (param8 & 1) == 1;
                bool add_mirador = (param8 & 2) == 2;
                bool is_back = (param8 & 4) == 4;

                if (add_mirador)
                {
                    if (this.lastFixtureMultiLED != null) {
                        FixtureMultiLED fmled1 = new FixtureMultiLED(gobj, this.lastFixtureMultiLED, this.m_vg, param1, param2, param3 > 0, param4 > 0, add_panel, param5, (byte)param6, (byte)param7);
                        AddToList(this.objectMatrixList, index, fmled1);
                        // The host places the accessory using scale_x and scale_y, so the packet
                        // transforms are skipped; clearing the host lets it take only one
                        // accessory.
                        this.lastFixtureMultiLED.AttachAccessory(gobj, is_back, scale_x, scale_y);
                        this.lastFixtureMultiLED = null;
                        applyTransforms = false;
                    }
                }
                else
                {
                    FixtureMultiLED fmled1 = new FixtureMultiLED(gobj, null, this.m_vg, param1, param2, param3 > 0, param4 > 0, add_panel, param5, (byte)param6, (byte)param7);
                    
                    // Remembered as host for a following accessory packet.
                    this.lastFixtureMultiLED = fmled1;

                    gobj.transform.position = new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f);
                    AddToList(this.objectMatrixList, index, fmled1);
                }
                    
                break;
            case 77:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.Movinghead1], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                FixtureMovingHead fmh = new FixtureMovingHead(gobj, this.m_vg, dist, intensity);
                this.lastFixtureMovingHead = fmh;
                AddToList(this.objectComplexList, index, fmh);
                break;
            case 78:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.Panel1], new Vector3(0f, 0f, 0f), Quaternion.identity);
                FixturePanel fp1 = new FixturePanel(gobj, this.m_vg, param1, param2, param3 > 0, param4 > 0,false);
                gobj.transform.position = new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f);
                AddToList(this.objectMatrixList, index, fp1);
                break;
            case 79:
                gobj = Instantiate(m_vg.objPrimitive[ObjectsPrimitive.Cone], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                setColorOpaque = true;
                break;
            case 80:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.LEDRound1], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                FixtureLEDRound fld = new FixtureLEDRound(gobj, this.m_vg, dist, intensity);
                AddToList(this.objectSimpleList, index, fld);
                break;
            case 81:
                if (this.lastFixtureMovingHead != null)
                {
                    gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.Ring1], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                    int led_amount = param1;
                    int led_trim = param2;
                    // param1 is the LED count, param2 the trim, and param3 equal to 1 means HD;
                    // the ring is handed to the moving head and packet transforms are skipped.
                    bool is_hd = param3 == 1;
                    FixtureAccessoryMovingHeadRing fmhr = new FixtureAccessoryMovingHeadRing(gobj, led_amount, led_trim, is_hd);
                    this.lastFixtureMovingHead.AttachAccessoryRing(fmhr);
                    AddToList(this.objectMatrixList, index, fmhr);
                    applyTransforms = false;
                }
                break;
            case 82:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.Ribalta1], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                FixtureRibalta fmlr1 = new FixtureRibalta(gobj, this.m_vg, param1, param2, param3 > 0, param4 > 0, param5, (byte)param6, (byte)param7);
                AddToList(this.objectMatrixList, index, fmlr1);
                break;
            case 83:
                gobj = Instantiate(m_vg.objPrimitive[ObjectsPrimitive.Sphere], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                setColorOpaque = true;
                break;
            case 84:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.LEDRect1], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                FixtureLEDRect flr = new FixtureLEDRect(gobj, this.m_vg, dist, intensity);
                AddToList(this.objectSimpleList, index, flr);
                break;
            case 85:
                gobj = Instantiate(m_vg.objPrimitive[ObjectsPrimitive.Cube], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                setColorOpaque = true;
                break;
            case 86:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.PanelZ1], new Vector3(0f, 0f, 0f), Quaternion.identity);
                FixturePanel fpm = new FixturePanel(gobj, this.m_vg, param1, param2, param3 > 0, param4 > 0, true);
                gobj.transform.position = new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f);
                AddToList(this.objectMatrixList, index, fpm);
                break;
            case 87:
                gobj = Instantiate(m_vg.objFixtures[ObjectsFixture.PanelZ1], new Vector3(0f, 0f, 0f), Quaternion.identity);
                FixturePanelZ fpz = new FixturePanelZ(gobj, this.m_vg, param1, param2, param3 > 0, param4 > 0, param5,true);
                gobj.transform.position = new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f);
                AddToList(this.objectMatrixList, index, fpz);
                break;
            case 88:
                // param1 is a 1-based index into objHD; 0 or a value past the list's end creates
                // nothing.
                if (param1 > 0 && this.m_vg.objHD.Count >= param1)
                {
                    gobj = Instantiate(m_vg.objHD[param1-1], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);
                }
                break;
            case 89:
                gobj = Instantiate(m_vg.objPrimitive[ObjectsPrimitive.Cylinder], new Vector3(position_x / 10000f, position_y / 10000f, position_z / 10000f), Quaternion.identity);

                // Por algun motivo este cilindro es el doble de alto de lo que debería...
                scale_y = ((int) (scale_y * 0.5));
                setColorOpaque = true;
                break;
        }
        // A ring with no moving head, a 69 with no open group, an out-of-range 88 or an unknown
        // model id leave gobj null, so nothing is transformed, parented or tagged.
        if (gobj != null) {
            if (applyTransforms) {
                gobj.transform.localScale = new Vector3(scale_x / 10000f, scale_y / 10000f, scale_z / 10000f);

                // Rotations are applied in the order Y, X, Z, each negated and divided by 10;
                // rotation_y 900 turns -90 degrees about Y.
                gobj.transform.Rotate(0f, ((float)-rotation_y) / 10, 0f);
                gobj.transform.Rotate(((float)-rotation_x) / 10, 0f, 0f);
                gobj.transform.Rotate(0f, 0f, ((float)-rotation_z) / 10);
            }
            
            // What already hangs somewhere (an accessory on its fixture, a closed inner group) stays;
            // a new group hangs under the enclosing one before it is opened.
            if(dummyObjects.Count>0 && gobj.transform.parent == null) {
                gobj.transform.parent=dummyObjects.Peek().transform;
            }
            if (modelId == 68) {
                this.dummyObjects.Push(gobj);
            }

            if (setColorOpaque)
            {
                // Only the first MeshRenderer found in the object or its children is coloured.
                gobj.GetComponentInChildren<MeshRenderer>().material.color = new Color32(red, green, blue, 255);
            }
            // DeleteAll uses this tag to find and destroy the object.
            gobj.tag="Ixdevia";
        }        
    }
}

/*
 * Shows and updates one switch widget per SwitchInfo type. Show initialises each widget with its
 * index, SetSwitchInfos routes each server entry to the widget at its type, and Reset hides all
 * widgets and the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using sylefen;

/// <summary>
/// 래더 엘든 링 전투의 스위치 UI
/// </summary>
public class Panel_LadderSwitch : MonoBehaviour {

    [SerializeField]
    private SwitchInfo[] _switchInfos;

    public void Show() {
        Utility.SetActive(this, true);
        for(int i=0; i < SwitchInfo.Type.COUNT; i++) {
            _switchInfos[i].init(i);
        }
    }

    public void SetSwitchInfos(List<TSwitchInfo> infos) {
        for(int i = 0; i < infos.Count; i++) {
            TSwitchInfo info = infos[i];
            // info.type is used directly as the array index, so it must lie between 0 and COUNT -
            // 1.
            _switchInfos[info.type].SetInfo(info.hp, info.attacked);
        }
    }

    public void Reset() {
        for(int i = 0; i < SwitchInfo.Type.COUNT; i++) {
            Utility.SetActive(_switchInfos[i], false);
        }
        Utility.SetActive(this, false);
    }
}

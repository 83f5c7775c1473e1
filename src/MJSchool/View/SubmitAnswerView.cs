/*
 * Shows the answer submit button while a question is open. The model's isInteractable flag drives
 * the button state, its sprite and which of two text objects is visible, and the level tips widget
 * is shown with it. When the question is over both the view and the tips hide, and clicks forward
 * to the latest model's callback.
 */
using System;
using Components;
using MJSchool.UI;

using UnityEngine;
using UnityEngine.UI;

namespace MJSchool.View
{
    [GameBase.EventQueueMessage("SubmitAnswerModel", "game.mjschool.view")]
    public class SubmitAnswerModel
    {
        public bool isThisQuestionOver;
        public bool isInteractable;
        public Action submitAnswerCallback;
    }

    public class SubmitAnswerView : ModelingViewInTime<SubmitAnswerModel>
    {
        private SubmitAnswerModel m_Model;

        [SerializeField]
        private Button m_Btn;

        [SerializeField]
        private Image m_BtnImage;
        
        [SerializeField]
        private Sprite m_EnableSprite;
        [SerializeField]
        private Sprite m_DisableSprite;

        [SerializeField]
        private GameObject m_EnableTextObj;
        [SerializeField]
        private GameObject m_DisableTextObj;

        [SerializeField] private QuestionNumWidget m_LevelTips;
        
        protected override void UpdateModel(SubmitAnswerModel model, ref float timeTaken)
        {
            m_Model = model;
            if (!m_Model.isThisQuestionOver)
            {
                gameObject.SetActive(true);
                m_Btn.interactable = m_Model.isInteractable;
                // Sprite and the two text objects mirror the interactable flag so the disabled
                // look always matches the button state.
                m_BtnImage.sprite = m_Model.isInteractable ? m_EnableSprite : m_DisableSprite;
                
                m_EnableTextObj.SetActive(m_Model.isInteractable);
                m_DisableTextObj.SetActive(!m_Model.isInteractable);
                m_LevelTips.Show();
            }
            else
            {
                gameObject.SetActive(false);
                m_LevelTips.Hide();
            }
        }

        public void OnClickSubmitBtn()
        {
            // Uses the model from the last UpdateModel call.
            m_Model.submitAnswerCallback?.Invoke();
        }
    }
}

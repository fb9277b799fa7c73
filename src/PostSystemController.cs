/*
 * Runs one round of the post mini-game at the PC, stepping through State: Wait, SelectTemplate,
 * SelectCard, CountPoints. A click in Wait shows three random templates (small, medium, large).
 * SelectTemplate hides them, builds the chosen one on the table asynchronously and randomizes
 * memes. A click in SelectCard scores the template, plays the pattern count, attaches the points
 * as TemplateResultCost, hands the object to the player and returns to Wait. Camera moves are
 * animator triggers, and the cancellation source lives from OnEnable to OnDisable.
 */
using Assets.Project.Scripts.PostSystem._3DVersion;
using Cysharp.Threading.Tasks;
using System.Threading;
using Unity.VisualScripting;
using UnityEngine;
using Zenject;

public class PostSystemController : MonoBehaviour
{
    /// <summary>
    /// Trigger hashes are computed once and shared by every instance.
    /// </summary>
    private static int _selectTemp = Animator.StringToHash("SelectTemplate");
    private static int _seeTable = Animator.StringToHash("CamOnTable");
    private static int _return = Animator.StringToHash("Wait");

    [SerializeField] private GameObject escTxt;
    [SerializeField] private GameObject rotateTxt;
    [SerializeField] private InteractablePC pc;
    [SerializeField] private MemeSlotView[] slots;
    [SerializeField] private Transform templateTarget;
    [SerializeField] private Animator camAnimator;
    [SerializeField] private TemplateSelector smallTemplateSelector;
    [SerializeField] private TemplateSelector mediumTemplateSelector;
    [SerializeField] private TemplateSelector largeTemplateSelector;
    [SerializeField] private TemplateCreator tempCreator;
    [SerializeField] private PatternCounterView patternCounterView;
    private MemeSlot.Factory _memeSlotFactory;
    private Template.Factory _templateFactory;
    private PostSystem _postSystem;
    private TemplateDataRepository _templateRepository;
    private TemplateView _tempView;
    private State _state;
    private InputController _input;
    private PlayerHand _hand;
    private CancellationTokenSource _cancellationTokenSource;

    [Inject]
    private void Construct(PostSystem postSystem, TemplateDataRepository templateRepository, MemeSlot.Factory factory,
        Template.Factory tempFactory, InputController inputSystem, PlayerHand hand)
    {
        _input = inputSystem;
        _templateRepository = templateRepository;
        _postSystem = postSystem;
        _memeSlotFactory = factory;
        _templateFactory = tempFactory;
        _hand = hand;
    }
    
    private void Start()
    {
        escTxt.SetActive(false);
        rotateTxt.SetActive(false);
        // Each slot view gets a MemeSlot created by the factory with that slot's array index.
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].SetMemeSlot(_memeSlotFactory.Create(i));
        }
    }

    private void OnEnable()
    {
        _input.OnPcEsc += Esc;
        // A new source is made on each enable and cancelled and disposed on disable. Its token is
        // passed to the pattern counting in CountPoints.
        _cancellationTokenSource = new CancellationTokenSource();
    }

    private void OnDisable()
    {
        _input.OnPcEsc -= Esc;
        _cancellationTokenSource.Cancel();
        _cancellationTokenSource.Dispose();
        _cancellationTokenSource = null;
    }
    
    public void Esc()
    {
        // Esc leaves the PC only while idle. In every other state it is ignored.
        if (_state is State.Wait)
        {
            escTxt.SetActive(false);
            pc.OnEndInteract();
        }
    }

    public void PlayerEnter()
    {
        escTxt.SetActive(true);
    }

    /// <summary>
    /// In SelectTemplate and CountPoints a click does nothing, so clicking during template creation
    /// or scoring starts nothing new.
    /// </summary>
    public void ClickButton()
    {
        if (_state is State.Wait)
        {
            StartGame();

        }
        else if (_state is State.SelectCard)
        {
            CountPoints().Forget();
        }
    }

    public void StartGame()
    {
        _state = State.SelectTemplate;
        escTxt.SetActive(false);
        camAnimator.SetTrigger(_selectTemp);
        // GetRandom returns null when no template of that type exists, and that null is passed to
        // LoadTemplate as is.
        smallTemplateSelector.LoadTemplate(_templateRepository.GetRandom(TemplateType.Small));
        mediumTemplateSelector.LoadTemplate(_templateRepository.GetRandom(TemplateType.Medium));
        largeTemplateSelector.LoadTemplate(_templateRepository.GetRandom(TemplateType.Large));
        smallTemplateSelector.Show();
        mediumTemplateSelector.Show();
        largeTemplateSelector.Show();
    }

    public void SelectTemplate(TemplateData data)
    {
        smallTemplateSelector.Unshow();
        mediumTemplateSelector.Unshow();
        largeTemplateSelector.Unshow();
        WaitForCreateTemplate(data).Forget();
    }

    private async UniTaskVoid WaitForCreateTemplate(TemplateData tempData)
    {
        camAnimator.SetTrigger(_seeTable);
        // The model grid is sized from tempData.size before the view is built.
        _postSystem.CreateTemplate(tempData.size.x, tempData.size.y);
        // The state stays SelectTemplate until this await finishes, so clicks are ignored while
        // the template is created.
        _tempView = await tempCreator.CreateTemplate(tempData.templateViewPrefab, templateTarget);
        _tempView.SetTemplate(_templateFactory.Create());
        _postSystem.RandomizeMemes();
        rotateTxt.SetActive(true);
        _state = State.SelectCard;
    }

    public async UniTaskVoid CountPoints()
    {
        rotateTxt.SetActive(false);
        _state = State.CountPoints;
        // Points come from the model before the counting animation and are later written to the
        // template object.
        float points= _postSystem.CountResult();
        await patternCounterView.CountPatterns(_tempView, _cancellationTokenSource.Token);
        camAnimator.SetTrigger(_return);
        patternCounterView.ClearCoefText();
        // QuotaPayer accepts a held item only if it has this component, so this step turns the
        // finished template into a payable item.
        TemplateResultCost resultCost = _tempView.AddComponent<TemplateResultCost>();
        resultCost.LoadCost(points);
        _tempView.SetPoints(points);
        _hand.LoadItemInHand(_tempView.gameObject);
        // The view reference is dropped once the object is in the player's hand. The model is
        // cleared separately below.
        _tempView = null;
        _postSystem.ClearTemplate();
        _postSystem.ClearMemesForSelect();
        pc.OnEndInteract();
        _state = State.Wait;
    }

    public void StopGame()
    {
    }

    public bool IsCanEnter()
    {
        // Entry requires an empty hand, because a finished round puts the template into the hand.
        return !_hand.IsHasItem;
    }

    public enum State
    {
        Wait,
        SelectTemplate,
        SelectCard,
        CountPoints,
    }
}
